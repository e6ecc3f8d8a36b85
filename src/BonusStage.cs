/*
 * Runs a bonus room that can be entered once. When the player crosses an entry ray and the saved
 * bonus number is below stageNo, it records the stage and fades out. It then moves the player and
 * a fixed camera into the room, swaps the level music for its own, and spawns stars for 35
 * seconds. An exit ray or the end of the timer fades back, returns the player, and restores
 * Cinemachine and the level audio. Update polls the rays and the timer, and the coroutines share
 * changeScene, isCreated, reduceDuration and duration to order these steps.
 */
using System.Collections;
using Cinemachine;
using UnityEngine;

public class BonusStage : MonoBehaviour
{
    /// <summary>
    /// Offsets from this object's position mark where each horizontal ray starts, and each distance
    /// is that ray's length to the right.
    /// </summary>
    public float enterX, enterY, exitX, exitY, enterDistance, exitDistance;

    public GameObject screenFade;

    private bool changeScene;

    private SaveManager save;

    public int stageNo;

    private AudioSource source;
    public GameObject[] starPos;

    public GameObject star;

    /// <summary>
    /// Gate for star spawning: while it is true no new Star coroutine starts, and Start sets it so
    /// nothing spawns until Enter clears it.
    /// </summary>
    private bool isCreated;

    /// <summary>
    /// Seconds left in the bonus room, counted down only while reduceDuration is set.
    /// </summary>
    private float duration;
    private bool reduceDuration;

    private void Start()
    {
        isCreated = true;
        duration = 35;
        reduceDuration = false;
        source = GetComponent < AudioSource > ();
        source.enabled = false;
        save = GameObject.Find("PlayerManager").GetComponent < SaveManager >();
        changeScene = false;
    }

    private void Update()
    {
        Debug.DrawRay(new Vector3(transform.position.x + enterX, transform.position.y + enterY), Vector2.right * enterDistance, Color.green);
        Debug.DrawRay(new Vector3(transform.position.x + exitX, transform.position.y + exitY), Vector2.right * exitDistance, Color.red);

        bool collideEnter = Physics2D.Raycast(new Vector2(transform.position.x + enterX, transform.position.y + enterY), Vector2.right, enterDistance, LayerMask.GetMask("Player"));
        bool collideExit = Physics2D.Raycast(new Vector2(transform.position.x + exitX, transform.position.y + exitY), Vector2.right, exitDistance, LayerMask.GetMask("Player"));

        // Saving stageNo at once makes later visits fail the bonus-number test, so the room is
        // entered once, and changeScene blocks a second trigger during the same visit.
        if (SaveData.LoadGame().bonusStageNo < stageNo && collideEnter && !changeScene)
        {
            // Resets Fred's static climbing and hanging flags before Enter teleports the player.
            Fred.climbing = false;
            Fred.hang = false;
            Fred.hanging = false;
            save.bonusStageNo = stageNo;
            SaveData.SaveGame(save);
            StartCoroutine("Enter");
            changeScene = true;
        }

        if (changeScene)
        {
            // Star clears isCreated after 0.3 s and this line sets it again, so a star appears
            // about every 0.3 s until duration reaches zero.
            if (duration > 0 && !isCreated)
            {
                StartCoroutine("Star");
                isCreated = true;
            }
        }
        else
        {
            // If a Star coroutine is stopped during its wait, isCreated stays true, so no star
            // spawns after leaving.
            StopCoroutine("Star");
        }


        if (collideExit && changeScene)
        {
            StartCoroutine("Exit");
            changeScene = false;
        }

        // When duration reaches zero Exit runs once, because reduceDuration is cleared in the same
        // step.
        if (reduceDuration)
        {
            duration -= Time.deltaTime;
            if (duration <= 0)
            {
                StartCoroutine("Exit");
                reduceDuration = false;
            }
        }
    }

    private IEnumerator Enter()
    {
        screenFade.SetActive(true);

        // Disables whichever player controller exists, so input is ignored during the fade and
        // teleport.
        if (GameObject.FindGameObjectWithTag("Player").GetComponent < Fred > ())
        {
            GameObject.FindGameObjectWithTag("Player").GetComponent < Fred > ().enabled = false;
        }
        else if (GameObject.FindGameObjectWithTag("Player").GetComponent < Barney > ())
        {
            GameObject.FindGameObjectWithTag("Player").GetComponent < Barney > ().enabled = false;
        }

        yield
        return new WaitForSeconds(1f);

        // Child 0 is the player's spawn point in the room and child 1 the camera position. The
        // brain is turned off so the virtual camera does not pull the main camera back, and z is
        // kept so the camera still sees the scene.
        GameObject.FindGameObjectWithTag("Player").transform.position = transform.GetChild(0).transform.position;
        Camera.main.GetComponent < CinemachineBrain > ().enabled = false;
        Camera.main.transform.position = new Vector3(transform.GetChild(1).transform.position.x, transform.GetChild(1).transform.position.y, Camera.main.transform.position.z);

        yield
        return new WaitForSeconds(0.3f);

        if (GameObject.FindGameObjectWithTag("Player").GetComponent < Fred > ())
        {
            GameObject.FindGameObjectWithTag("Player").GetComponent < Fred > ().enabled = true;
        }
        else if (GameObject.FindGameObjectWithTag("Player").GetComponent < Barney > ())
        {
            GameObject.FindGameObjectWithTag("Player").GetComponent < Barney > ().enabled = true;
        }

        yield
        return new WaitForSeconds(0.2f);

        // The 35 s countdown starts only after the player has control again.
        reduceDuration = true;

        //Stage 5 specific
        if (GameObject.Find("SoundManager").GetComponent < Stage5Theme > ())
        {
            GameObject.Find("SoundManager").GetComponent < Stage5Theme > ().enabled = false;
        }

        // Disables every AudioSource on SoundManager, then enables this object's own source.
        AudioSource[] sources = GameObject.Find("SoundManager").GetComponents<AudioSource>();
        foreach(AudioSource managerSource in sources)
        {
            managerSource.enabled = false;
        }

        source.enabled = true;
        screenFade.SetActive(false);

        yield
        return new WaitForSeconds(0.5f);
        // Opening the gate lets Update start spawning stars half a second after the fade clears.
        isCreated = false;
    }

    private IEnumerator Exit()
    {
        screenFade.SetActive(true);

        yield
        return new WaitForSeconds(1f);
        Camera.main.GetComponent < CinemachineBrain > ().enabled = true;
        // Child 2 is where the player reappears outside the room.
        GameObject.FindGameObjectWithTag("Player").transform.position = transform.GetChild(2).transform.position;

        //Stage specific
        if (GameObject.Find("room3Confiner"))
        {
            // The confiner is removed and added again, and after a short wait it gets
            // room3Confiner's collider as its bounds, so the virtual camera is held to that room
            // again.
            Destroy(GameObject.Find("CMvcam1").GetComponent < CinemachineConfiner > ());
            GameObject.Find("CMvcam1").AddComponent < CinemachineConfiner > ();
            yield
            return new WaitForSeconds(0.1f);
            GameObject.Find("CMvcam1").GetComponent < CinemachineConfiner > ().m_BoundingShape2D = GameObject.Find("room3Confiner").GetComponent < Collider2D > ();
            Camera.main.GetComponent < CinemachineBrain > ().enabled = true;
        }

        yield
        return new WaitForSeconds(0.3f);
        AudioSource[] sources = GameObject.Find("SoundManager").GetComponents <AudioSource>();
        foreach (AudioSource managerSource in sources)
        {
            managerSource.enabled = true;
        }
        //Stage 5 specific
        if (GameObject.Find("SoundManager").GetComponent < Stage5Theme > ())
        {
            GameObject.Find("SoundManager").GetComponent < Stage5Theme > ().enabled = true;
        }
        screenFade.SetActive(false);
        // Stops the bonus music and the countdown. duration is not reset, so it keeps the time
        // that was left.
        source.enabled = false;
        reduceDuration = false;
    }

    private IEnumerator Star()
    {
        // Random.Range with int bounds excludes the upper one, so any entry of starPos can be
        // picked.
        Instantiate(star, starPos[Random.Range(0, starPos.Length)].transform.position, Quaternion.identity);

        yield
        return new WaitForSeconds(0.3f);
        isCreated = false;
    }
}
