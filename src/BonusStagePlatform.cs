/*
 * A platform built on PlatformController that carries passengers. It starts still and rises at 1.5
 * units per second once the player stands on it. It destroys itself on reaching the height of the
 * BonusStageManager object, or at Start if saved progress shows this stage is done. Each frame
 * CalculatePassengerMovement casts rays to build a list of passengers and their pushes. Then
 * MovePassengers moves the passengers flagged to go first, the platform translates, and the rest
 * move afterward. Each passenger's Controller2D is looked up once and cached in
 * passengerDictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class BonusStagePlatform : PlatformController
{
    BoxCollider2D col;

    // Use this for initialization
    public override void Start()
    {
        // Keeps the platform at rest until a player is detected, whatever y the inspector held.
        move.y = 0;
        col = GetComponent<BoxCollider2D>();
        base.Start();

        // if the player finish this bonus stage, this platform will be destroyed before level starts
        if (SaveData.LoadGame().bonusStageNo >= GameObject.Find("BonusStageManager").GetComponent<BonusStage>().stageNo)
        {
            Destroy(this.gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Origins are refreshed before any ray is cast, because they follow the platform's current
        // position.
        UpdateRaycastOrigins();

        Vector3 velocity = move * Time.deltaTime;
        CalculatePassengerMovement(velocity);

        // Passengers pushed by the platform move before it translates; riders carried on top move
        // after it.
        MovePassengers(true);
        transform.Translate(velocity);
        MovePassengers(false);

        // The ray starts 0.1 above the top-right corner and runs left across the collider's width.
        // Once it hits, move.y becomes 1.5 and is never reset here.
        bool playerFound = Physics2D.Raycast(new Vector3(col.bounds.max.x, col.bounds.max.y + 0.1f), Vector3.left, col.bounds.max.x - col.bounds.min.x, LayerMask.GetMask("Player"));

        if(playerFound)
        {
            move.y = 1.5f;
        }

        // check where platform will be destroyed
        if (transform.position.y >= GameObject.Find("BonusStageManager").transform.position.y)
        {
            Destroy(this.gameObject);
        }
    }
}
