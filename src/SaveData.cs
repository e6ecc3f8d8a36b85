/*
 * Persists progress as four 32-bit integers written in a fixed order (level, bonus stage, lives,
 * stars) to save.rag under the persistent data path. LoadGame reads them back in that same order,
 * so the two methods must change together. LoadGame returns null when the file does not exist.
 */
using System.IO;
using UnityEngine;

public static class SaveData
{
    
    public static void SaveGame(SaveManager save)
    {
        string path = Application.persistentDataPath + "/save.rag";
        // FileMode.Create replaces any existing file, so each save is exactly 16 bytes: four
        // 4-byte integers.
        FileStream file = new FileStream(path, FileMode.Create);
        BinaryWriter writer = new BinaryWriter(file);

        GameData data = new GameData(save);

        writer.Write(data.levelNo);
        writer.Write(data.bonusStageNo);
        writer.Write(data.lifeCount);
        writer.Write(data.starCount);
        writer.Flush();
        file.Close();
    }

    /// <summary>
    /// A file shorter than 16 bytes makes ReadInt32 throw EndOfStreamException.
    /// </summary>
    public static GameData LoadGame()
    {
        string path = Application.persistentDataPath + "/save.rag";
        if (File.Exists(path))
        {
            FileStream file = new FileStream(path, FileMode.Open);
            BinaryReader reader = new BinaryReader(file);

            GameData data = new GameData();
            data.levelNo = reader.ReadInt32();
            data.bonusStageNo = reader.ReadInt32();
            data.lifeCount = reader.ReadInt32();
            data.starCount = reader.ReadInt32();
            file.Close();

            return data;
        }
        else
            return null;
    }
   
}

/// <summary>
/// Plain holder for the four saved values. The SaveManager constructor copies them for writing, and
/// the empty one is filled field by field when loading.
/// </summary>
[System.Serializable]
public class GameData
{
    public int levelNo;
    public int bonusStageNo;
    public int lifeCount;
    public int starCount;

    public GameData()
    {
    }

    public GameData(SaveManager save)
    {
        lifeCount = save.lifeCount;
        starCount = save.starCount;
        bonusStageNo = save.bonusStageNo;
        levelNo = save.levelNo;
    }
}
