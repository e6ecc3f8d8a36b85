/*
 * A platform built on RaycastController that carries passengers. It starts still and rises at 1.5
 * units per second once the player stands on it. It destroys itself on reaching the height of the
 * BonusStageManager object, or at Start if saved progress shows this stage is done. Each frame
 * CalculatePassengerMovement casts rays to build a list of passengers and their pushes. Then
 * MovePassengers moves the passengers flagged to go first, the platform translates, and the rest
 * move afterward. Each passenger's Controller2D is looked up once and cached in
 * passengerDictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class BonusStagePlatform : RaycastController
{
    public LayerMask passengerMask;
    public Vector3 move;
    List<PassengerMovement> passengerMovement;
    Dictionary<Transform, Controller2D> passengerDictionary = new Dictionary<Transform, Controller2D>();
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

    void MovePassengers(bool beforeMovePlatform)
    {
        foreach (PassengerMovement passenger in passengerMovement)
        {
            // Caches the Controller2D the first time a passenger is seen, so GetComponent runs
            // once per passenger.
            if (!passengerDictionary.ContainsKey(passenger.transform))
            {
                passengerDictionary.Add(passenger.transform, passenger.transform.GetComponent<Controller2D>());
            }
            if (passenger.moveBeforePlatform == beforeMovePlatform)
            {
                passengerDictionary[passenger.transform].Move(passenger.velocity, passenger.standingOnPlatform);
            }
        }
    }

    void CalculatePassengerMovement(Vector3 velocity)
    {
        HashSet<Transform> movedPassengers = new HashSet<Transform>();
        passengerMovement = new List<PassengerMovement>();

        // Mathf.Sign returns 1 for zero, so an axis with no motion counts as positive.
        float directionX = Mathf.Sign(velocity.x);
        float directionY = Mathf.Sign(velocity.y);

        // Vertically moving platform
        if (velocity.y != 0)
        {
            // The length reaches just past the skin, so passengers touching the moving edge are
            // caught.
            float rayLength = Mathf.Abs(velocity.y) + skinWidth;

            for (int i = 0; i < verticalRayCount; i++)
            {
                // A rising platform casts from its top edge and a falling one from its bottom
                // edge.
                Vector2 rayOrigin = (directionY == -1) ? raycastOrigins.bottomLeft : raycastOrigins.topLeft;
                rayOrigin += Vector2.right * (verticalRaySpacing * i);
                RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.up * directionY, rayLength, passengerMask);

                if (hit && !movedPassengers.Contains(hit.transform))
                {
                    movedPassengers.Add(hit.transform);
                    // Only a passenger lifted by a rising platform takes the horizontal motion;
                    // one pushed down gets none.
                    float pushX = (directionY == 1) ? velocity.x : 0;
                    // Moves the passenger by what remains after the gap closes: with velocity.y
                    // 0.1 and a gap of 0.04 beyond the skin, pushY is 0.06.
                    float pushY = velocity.y - (hit.distance - skinWidth) * directionY;

                    passengerMovement.Add(new PassengerMovement(hit.transform, new Vector3(pushX, pushY), directionY == 1, true));
                }
            }
        }

        // Horizontal moving platform
        if (velocity.x != 0)
        {
            float rayLength = Mathf.Abs(velocity.x) + skinWidth;

            for (int i = 0; i < horizontalRayCount; i++)
            {
                Vector2 rayOrigin = (directionX == -1) ? raycastOrigins.bottomLeft : raycastOrigins.bottomRight;
                rayOrigin += Vector2.up * (horizontalRaySpacing * i);
                RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.right * directionX, rayLength, passengerMask);

                if (hit && !movedPassengers.Contains(hit.transform))
                {
                    movedPassengers.Add(hit.transform);
                    float pushX = velocity.x - (hit.distance - skinWidth) * directionX;
                    float pushY = -0.015f;

                    passengerMovement.Add(new PassengerMovement(hit.transform, new Vector3(pushX, pushY), false, true));
                }
            }
        }

        // Passenger on top of a horizontally or downward moving platform
        if (directionY == -1 || (velocity.y == 0 && velocity.x != 0))
        {
            float rayLength = 0.03f;

            for (int i = 0; i < verticalRayCount; i++)
            {
                Vector2 rayOrigin = raycastOrigins.topLeft + Vector2.right * (verticalRaySpacing * i);
                RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.up, rayLength, passengerMask);

                // movedPassengers makes sure each passenger is pushed once, even when several rays
                // hit it or an earlier pass already pushed it.
                if (hit && !movedPassengers.Contains(hit.transform))
                {
                    movedPassengers.Add(hit.transform);
                    float pushX = velocity.x;
                    float pushY = velocity.y;

                    passengerMovement.Add(new PassengerMovement(hit.transform, new Vector3(pushX, pushY), true, false));
                }
            }
        }
    }

    /// <summary>
    /// Holds one planned move: the passenger, its displacement, whether it stands on the platform,
    /// and whether it moves before the platform does.
    /// </summary>
    struct PassengerMovement
    {
        public Transform transform;
        public Vector3 velocity;
        public bool standingOnPlatform;
        public bool moveBeforePlatform;

        public PassengerMovement(Transform _transform, Vector3 _velocity, bool _standingOnPlatform, bool _moveBeforePlatform)
        {
            transform = _transform;
            velocity = _velocity;
            standingOnPlatform = _standingOnPlatform;
            moveBeforePlatform = _moveBeforePlatform;
        }
    }
}
