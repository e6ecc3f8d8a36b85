// The save file.
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    [Fact]
    public void FirstStartWritesLevelZeroAndTheFourNumbersRoundTrip()
    {
        // With no save file LoadGame returns null; one Step of a new SaveManager writes save.rag
        // under dataPath at level 0.
        Assert.Null(SaveData.LoadGame());
        SaveManager save = Make("PlayerManager").AddComponent<SaveManager>();
        Host.Step();
        Assert.True(File.Exists(Path.Combine(dataPath, "save.rag")));
        Assert.Equal(0, SaveData.LoadGame().levelNo);

        save.levelNo = 4; save.bonusStageNo = 2; save.lifeCount = 7; save.starCount = 29;
        // All four numbers are written and read back unchanged.
        SaveData.SaveGame(save);
        GameData data = SaveData.LoadGame();
        Assert.Equal(new[] { 4, 2, 7, 29 }, new[] { data.levelNo, data.bonusStageNo, data.lifeCount, data.starCount });
    }
}
