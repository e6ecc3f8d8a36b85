/*
 * Holds progress for the scene. Start clears the static level-cleared and death flags, then copies
 * the save file's values or, when there is no file yet, writes one with levelNo 0. NewGame resets
 * to level 1 with 3 lives, 0 stars and bonus stage 0, and saves immediately.
 */
using UnityEngine;

public class SaveManager : MonoBehaviour
{
    public int levelNo;
    public int bonusStageNo;
    public int lifeCount;
    public int starCount;
    private GameData data;

    // Start is called before the first frame update
    void Start()
    {
        Exit.levelCleared = false;
        Border.isDead = false;
        Controller2D.isDead = false;
        if (System.IO.File.Exists(Application.persistentDataPath + "/save.rag"))
        {
            data = SaveData.LoadGame();
            levelNo = data.levelNo;
            bonusStageNo = data.bonusStageNo;
            lifeCount = data.lifeCount;
            starCount = data.starCount;        
        }
        else
        {
            // Only levelNo is forced here. The other three fields are written with whatever values
            // the component already holds.
            levelNo = 0;
            SaveData.SaveGame(this);
        }
    }
    public void NewGame()
    {
        levelNo = 1;
        lifeCount = 3;
        starCount = 0;
        bonusStageNo = 0;
        SaveData.SaveGame(this);
    }
}
