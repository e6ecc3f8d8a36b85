/*
 * Spawns the active hero and keeps this object at the hero's position, or just above the surf
 * board. It swaps Fred and Barney on Q or the on-screen swap button, and after death restarts the
 * level or goes to the game over scene. Hearts live here as a static count read by the heroes and
 * the heart icons; Start sets it per stage type and loads lives and stars from saved data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

//this file manages the state for the overall players if there are volatile requirements that will remove the player from the game with animations
//this is also the parent that manages an instance of either B-man or Fred
public class PlayerManager : MonoBehaviour
{

    [SerializeField]
    GameObject fredPrefab;

    [SerializeField]
    GameObject barneyPrefab;

    GameObject fred;
    GameObject barney;
    public bool surfBoard;
    public bool birdStage;
    public bool bossStage;
    public AudioClip swapClip;

    /// <summary>
    /// Set in Start to 5 on boss or bird stages, else 3; the heroes subtract from it.
    /// </summary>
    public static int heartCount;
    public GameObject fadeScreen;
    /// <summary>
    /// Ensures the restart coroutine starts only once per death.
    /// </summary>
    bool sceneLoaded;
    // Use this for initialization
    void Start()
    {
        sceneLoaded = false;
        Controller2D.lifeCount = SaveData.LoadGame().lifeCount;
        Controller2D.starCount = SaveData.LoadGame().starCount;
        HitButton.canHit = true;

        // Bird stages spawn no hero here, and swapping is also refused on them.
        if (!birdStage)
        {
            fred = Instantiate(fredPrefab, transform.position, Quaternion.identity);
            fred.name = "Fred";
        }

        Boss9.isDead = false;
        
		if (bossStage || birdStage) {
			heartCount = 5;
		} else {
			heartCount = 3;
		}
    }

    // Update is called once per frame
    void Update()
    {
        if (!surfBoard && !birdStage)
        {
            if (GameObject.FindGameObjectWithTag("Player") != null)
            {
                // Tracking the hero keeps transform.position usable as the spawn point for a swap.
                transform.position = GameObject.FindGameObjectWithTag("Player").transform.position;
            }
        }
        else if (surfBoard)
        {
            // Sits 0.416 above the board, which holds the hero as its child while surfing.
            transform.position = new Vector3(GameObject.Find("SurfBoard").transform.position.x, GameObject.Find("SurfBoard").transform.position.y + 0.416f);
        }

        
        //swap behaviour
        if (Input.GetKeyDown(KeyCode.Q) || SwapButton.swap)
        {

            // A swap is refused during damage, slides, climbs, curses, surf jumps, death, level
            // clear and the other listed locks. SwapButton.swap is still cleared below, so a
            // refused press is not replayed.
            if(!Barney.damaged && !Barney.onSlopeLeft && !Barney.onSlopeRight && !Barney.climbing &&
                !Fred.damaged && !Fred.onSlopeLeft && !Fred.onSlopeRight && !Fred.climbing &&
                !SurfBoard.surfJumping && !Detonator3.disableChange && !WaterStream.lockPlayer && 
                !Fred.cursed && !Barney.cursed && !Boss9.isDead && !birdStage && !Controller2D.isDead && !Exit.levelCleared)
            {
				GetComponent<AudioSource>().PlayOneShot(swapClip);
				
                //check for barney or fred active in scene
                if (fred != null)
                {

                    // The new hero keeps the old facing by copying localScale; Barney spawns 0.06
                    // below this object and Fred 0.04 above it.
                    Vector3 scale = fred.transform.localScale;
                    Destroy(fred);
                    barney = Instantiate(barneyPrefab, new Vector3(transform.position.x, transform.position.y - 0.06f), Quaternion.identity);
                    barney.transform.localScale = scale;
                    barney.name = "Barney";
                    
                }
                else if (barney != null)
                {
                    Vector3 scale = barney.transform.localScale;
                    Destroy(barney);
                    fred = Instantiate(fredPrefab, new Vector3(transform.position.x, transform.position.y + 0.04f), Quaternion.identity);
                    fred.transform.localScale = scale;
                    fred.name = "Fred";
                }
            }

            // Destroying Fred ends any ResetJumper coroutine, so the first Jumper found is
            // switched back on.
            if (GameObject.FindGameObjectWithTag("Jumper") != null)
            {
                GameObject.FindGameObjectWithTag("Jumper").GetComponent<BoxCollider2D>().enabled = true;
            }

            //reset button state;
            SwapButton.swap = false;
        }
        
        if (Controller2D.isDead && !sceneLoaded)
        {
            StartCoroutine("Restart");
            sceneLoaded = true;
        }
        
    }

    IEnumerator Restart()
    {
        yield return new WaitForSeconds(2f);

        fadeScreen.SetActive(true);

        yield return new WaitForSeconds(1f);

        // Reloads the current scene while saved lives remain, otherwise loads GameOver; this reads
        // lives from the save, not from Controller2D.lifeCount.
        if (SaveData.LoadGame().lifeCount > 0)
        {
            SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
        }
        else
        {
            SceneManager.LoadSceneAsync("GameOver");
        }
    }
}
