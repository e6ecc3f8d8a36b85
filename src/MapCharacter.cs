/*
 * Walks the map character along a waypoint path chosen by the saved level number, then fades the
 * screen and loads that level's scene. Start places and faces the character, and Update calls the
 * matching MoveXToY method every frame. Each move method steps toward its waypoints, fires
 * animation triggers at set points, and at the end starts LoadLevel once, guarded by levelLoaded.
 * When addDelay is false, movement starts at once but LoadLevel does nothing. The 7-to-8 leg
 * raises the static startDialogue flag instead of loading a scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapCharacter : MonoBehaviour
{
    /// <summary>
    /// Each array holds one leg's waypoints in walking order; the multi-point legs stop moving once
    /// the last element is reached.
    /// </summary>
    public GameObject[] target1to2;
    public GameObject[] target2to3, target3to4, target4to5, target5to6, target6to7, target7to8, target8to9, target9to10;
    /// <summary>
    /// Kept inactive from Start until LoadLevel switches it on just before the scene load.
    /// </summary>
    public GameObject screenFade;
    private Animator anim;
    /// <summary>
    /// Index of the waypoint being walked to; it starts at 0, and only one leg uses it per scene
    /// because levelNo picks a single leg.
    /// </summary>
    private int current;
    /// <summary>
    /// When true, motion waits 0.5 s, and this flag also gates the scene load in LoadLevel and the
    /// startDialogue flag at the end of the 7-to-8 leg.
    /// </summary>
    public bool addDelay;
    /// <summary>
    /// Stays 0 until set to 1, so until then MoveTowards is given a step of zero and the character
    /// stays where Start placed it.
    /// </summary>
    private float speed;
    /// <summary>
    /// Makes sure the end-of-path action runs once, even though the end check passes on every frame
    /// spent standing at the final point.
    /// </summary>
    private bool levelLoaded;
    /// <summary>
    /// Static, so it is shared with other scripts; reset here in Start and set only by Move7To8.
    /// </summary>
    public static bool startDialogue;

    private void Start()
    {
        startDialogue = false;
        levelLoaded = false;
        screenFade.SetActive(false);
        anim = GetComponent<Animator>();

        // Without the delay the animator and movement start on the first frame; with it, both wait
        // for the Delay coroutine.
        if (!addDelay)
        {
            anim.enabled = true;
            speed = 1f;
        }
        else if (addDelay)
        {
            anim.enabled = false;
            // Started by name, so renaming the Delay method silently stops the delayed start.
            StartCoroutine("Delay");
        }

        // The start point and facing come from levelNo; a level number outside 2 to 10 matches no
        // branch, and Update then moves nothing.
        if (SaveData.LoadGame().levelNo == 2)
        {
            anim.SetTrigger("up");
            transform.position = target1to2[0].transform.position;
        }
        else if (SaveData.LoadGame().levelNo == 3)
        {
            anim.SetTrigger("left");
            // A negative x scale mirrors the sprite so it faces left; later legs set it back to 1
            // when the character turns.
            transform.localScale = new Vector3(-1f, 1f, 1f);
            transform.position = target1to2[3].transform.position;
        }
        else if (SaveData.LoadGame().levelNo == 4)
        {
            anim.SetTrigger("up");
            transform.position = target2to3[1].transform.position;
        }
        else if (SaveData.LoadGame().levelNo == 5)
        {
            anim.SetTrigger("left");
            transform.localScale = new Vector3(-1f, 1f, 1f);
            transform.position = target4to5[0].transform.position;
        }
        else if (SaveData.LoadGame().levelNo == 6)
        {
            anim.SetTrigger("left");
            transform.localScale = new Vector3(-1f, 1f, 1f);
            transform.position = target4to5[1].transform.position;
        }
        else if (SaveData.LoadGame().levelNo == 7)
        {
            anim.SetTrigger("down");
            transform.position = target5to6[1].transform.position;
        }
        else if (SaveData.LoadGame().levelNo == 8)
        {
            anim.SetTrigger("down");
            transform.position = target6to7[0].transform.position;
        }
        else if (SaveData.LoadGame().levelNo == 9)
        {
            anim.SetTrigger("up");
            transform.position = target8to9[0].transform.position;
        }
        else if (SaveData.LoadGame().levelNo == 10)
        {
            anim.SetTrigger("up");
            transform.position = target8to9[1].transform.position;
        }
    }

    /// <summary>
    /// Holds for half a second, then turns on the animator and sets the walking speed to 1.
    /// </summary>
    IEnumerator Delay()
    {
        yield return new WaitForSeconds(0.5f);

        anim.enabled = true;
        speed = 1f;
    }

    /// <summary>
    /// Reloads the save on each comparison every frame and runs only the leg for the current
    /// levelNo.
    /// </summary>
    private void Update()
    {
        if (SaveData.LoadGame().levelNo == 2)
            Move1To2();
        else if (SaveData.LoadGame().levelNo == 3)
            Move2To3();
        else if (SaveData.LoadGame().levelNo == 4)
            Move3To4();
        else if (SaveData.LoadGame().levelNo == 5)
            Move4To5();
        else if (SaveData.LoadGame().levelNo == 6)
            Move5To6();
        else if (SaveData.LoadGame().levelNo == 7)
            Move6To7();
        else if (SaveData.LoadGame().levelNo == 8)
            Move7To8();
        else if (SaveData.LoadGame().levelNo == 9)
            Move8To9();
        else if (SaveData.LoadGame().levelNo == 10)
            Move9To10();
    }

    private void Move1To2()
    {
        // Steps toward the current waypoint, and on reaching it moves the index on; with speed 1
        // and a 0.02 s frame, each frame covers 0.02 units, so a 2-unit segment takes about 100
        // frames.
        if (transform.position != target1to2[target1to2.Length - 1].transform.position)
        {
            if (transform.position != target1to2[current].transform.position)
                transform.position = Vector3.MoveTowards(transform.position, target1to2[current].transform.position, speed * Time.deltaTime);
            else
                current = (current + 1) % target1to2.Length;
        }

        // MoveTowards lands exactly on its target, so these equality checks fire while the
        // character stands on a waypoint; the trigger is set again on every such frame.
        if (transform.position == target1to2[1].transform.position)
            anim.SetTrigger("left");
        else if (transform.position == target1to2[2].transform.position)
            anim.SetTrigger("up");
        else if (transform.position == target1to2[3].transform.position)
        {
            anim.SetTrigger("idle");

            if (!levelLoaded)
            {
                // Started by name, so the LoadLevel method must keep that name.
                StartCoroutine("LoadLevel");
                levelLoaded = true;
            }
        }
    }

    private void Move2To3()
    {
        if (transform.position != target2to3[target2to3.Length - 1].transform.position)
        {
            if (transform.position != target2to3[current].transform.position)
                transform.position = Vector3.MoveTowards(transform.position, target2to3[current].transform.position, speed * Time.deltaTime);
            else
                current = (current + 1) % target2to3.Length;
        }

        if (transform.position == target2to3[0].transform.position)
        {
            anim.SetTrigger("up");
            // Resets the mirrored scale from Start, so the character faces right again from here
            // on.
            transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else if (transform.position == target2to3[1].transform.position)
        {
            anim.SetTrigger("idle");

            if (!levelLoaded)
            {
                StartCoroutine("LoadLevel");
                levelLoaded = true;
            }
        }
    }

    private void Move3To4()
    {
        if (transform.position != target3to4[target3to4.Length - 1].transform.position)
        {
            if (transform.position != target3to4[current].transform.position)
                transform.position = Vector3.MoveTowards(transform.position, target3to4[current].transform.position, speed * Time.deltaTime);
            else
                current = (current + 1) % target3to4.Length;
        }

        if (transform.position == target3to4[0].transform.position)
        {
            anim.SetTrigger("left");
            transform.localScale = new Vector3(-1f, 1f, 1f);
        }
        else if (transform.position == target3to4[1].transform.position)
        {
            anim.SetTrigger("idle");
            // Restores the normal facing for the idle pose after the left-facing walk.
            transform.localScale = new Vector3(1f, 1f, 1f);

            if (!levelLoaded)
            {
                StartCoroutine("LoadLevel");
                levelLoaded = true;
            }
        }
    }

    private void Move4To5()
    {
        if (transform.position != target4to5[target4to5.Length - 1].transform.position)
        {
            if (transform.position != target4to5[current].transform.position)
                transform.position = Vector3.MoveTowards(transform.position, target4to5[current].transform.position, speed * Time.deltaTime);
            else
                current = (current + 1) % target4to5.Length;
        }

        if (transform.position == target4to5[1].transform.position)
        {
            anim.SetTrigger("idle");

            if (!levelLoaded)
            {
                StartCoroutine("LoadLevel");
                levelLoaded = true;
            }
        }
    }

    private void Move5To6()
    {
        if (transform.position != target5to6[target5to6.Length - 1].transform.position)
        {
            if (transform.position != target5to6[current].transform.position)
                transform.position = Vector3.MoveTowards(transform.position, target5to6[current].transform.position, speed * Time.deltaTime);
            else
                current = (current + 1) % target5to6.Length;
        }

        if (transform.position == target5to6[0].transform.position)
            anim.SetTrigger("down");
        else if (transform.position == target5to6[1].transform.position)
        {
            anim.SetTrigger("idle");

            if (!levelLoaded)
            {
                StartCoroutine("LoadLevel");
                levelLoaded = true;
            }
        }
    }

    /// <summary>
    /// A single-target leg, so no waypoint index is needed; it finishes as soon as the position
    /// equals the one target.
    /// </summary>
    private void Move6To7()
    {
        transform.position = Vector3.MoveTowards(transform.position, target6to7[0].transform.position, speed * Time.deltaTime);

        if (transform.position == target6to7[0].transform.position)
        {
            anim.SetTrigger("idle");

            if (!levelLoaded)
            {
                StartCoroutine("LoadLevel");
                levelLoaded = true;
            }
        }
    }

    /// <summary>
    /// Ends without loading a scene: on arrival it can only raise startDialogue, and levelLoaded
    /// keeps that to a single time.
    /// </summary>
    private void Move7To8()
    {
        transform.position = Vector3.MoveTowards(transform.position, target7to8[0].transform.position, speed * Time.deltaTime);

        if (transform.position == target7to8[0].transform.position)
        {
            anim.SetTrigger("idle");

            if (!levelLoaded)
            {
                // With addDelay false nothing is raised, yet levelLoaded is still set, so the
                // check is never repeated.
                if (addDelay)
                    startDialogue = true;

                levelLoaded = true;
            }
        }
    }

    private void Move8To9()
    {
        if (transform.position != target8to9[target8to9.Length - 1].transform.position)
        {
            if (transform.position != target8to9[current].transform.position)
                transform.position = Vector3.MoveTowards(transform.position, target8to9[current].transform.position, speed * Time.deltaTime);
            else
                current = (current + 1) % target8to9.Length;
        }

        if (transform.position == target8to9[1].transform.position)
        {
            anim.SetTrigger("idle");

            if (!levelLoaded)
            {
                StartCoroutine("LoadLevel");
                levelLoaded = true;
            }
        }
    }

    private void Move9To10()
    {
        transform.position = Vector3.MoveTowards(transform.position, target9to10[0].transform.position, speed * Time.deltaTime);

        if (transform.position == target9to10[0].transform.position)
        {
            anim.SetTrigger("idle");

            if (!levelLoaded)
            {
                StartCoroutine("LoadLevel");
                levelLoaded = true;
            }
        }
    }

    /// <summary>
    /// Does nothing unless addDelay is set; otherwise it waits 1 s, shows the fade object, waits
    /// another 1 s, then loads the scene.
    /// </summary>
    IEnumerator LoadLevel()
    {
        if (addDelay)
        {
            yield return new WaitForSeconds(1f);
            screenFade.SetActive(true);
            yield return new WaitForSeconds(1f);

            // The scene name is the level number plus "-1", so a saved levelNo of 4 loads the
            // scene named "4-1".
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(SaveData.LoadGame().levelNo + "-1");
        }
    }
}
