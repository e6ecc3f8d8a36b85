// The world map, the game over scene's rewarded video and the interstitial ad.
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MapAdTests : GameTest
{
    // A save at the given level, held by a SaveManager as the scenes hold it.
    static SaveManager Save(int level)
    {
        // The save is written at once, before any Step lets the new SaveManager run, so a scene
        // loaded next finds this level on disk.
        SaveManager save = Make("PlayerManager").AddComponent<SaveManager>();
        save.levelNo = level;
        SaveData.SaveGame(save);
        return save;
    }

    // The map as it loads with the given level saved.
    static MapCharacter MapAt(int level)
    {
        // The save comes before the map scene is registered and loaded, and one Step lets the
        // map's objects start before the character is looked up.
        Save(level);
        Host.RegisterScene("Map", () => Prefabs.Map());
        Host.LoadScene("Map");
        Host.Step();
        return Object.FindObjectOfType<MapCharacter>();
    }

    // Runs until the character stands on the point and returns its triggers, each repeat dropped.
    static List<string> WalkTo(MapCharacter walker, GameObject point)
    {
        // RunUntil fails the test if the character has not reached the point within six seconds,
        // and Unity's Vector3 == compares only within a tiny tolerance, so the walk must end on
        // the point itself.
        Assert.True(Host.RunUntil(() => walker.transform.position == point.transform.position, 6f));
        List<string> triggers = walker.GetComponent<Animator>().triggers;
        // Only back-to-back repeats are collapsed: up, up, left, left, up comes out as up, left,
        // up, and a trigger that returns after a different one is kept.
        return triggers.Where((t, i) => i == 0 || t != triggers[i - 1]).ToList();
    }

    [Fact]
    public void TheMapCharacterWalksTheSavedLevelsLegThenLoadsIt()
    {
        // With level 2 saved the character starts on the first point of the 1-to-2 leg and is
        // still there 0.4 s later; marker 1 shows and marker 2 does not yet.
        MapCharacter walker = MapAt(2);
        Host.RunSeconds(0.4f);
        Assert.Equal(walker.target1to2[0].transform.position, walker.transform.position);
        Assert.True(GameObject.Find("1").GetComponent<SpriteRenderer>().enabled);
        Assert.False(GameObject.Find("2").GetComponent<SpriteRenderer>().enabled);
        // The collapsed triggers give the turns taken along the leg's four points, ending in idle
        // on the last one.
        Assert.Equal(new[] { "up", "left", "up", "idle" }, WalkTo(walker, walker.target1to2[3]));
        // The fade shows about a second after arrival, and a second later the first scene of level
        // 2, 2-1, loads after the map.
        Host.RunSeconds(1.05f);
        Assert.True(walker.screenFade.activeSelf);
        Host.RunSeconds(1f);
        Assert.Equal(new[] { "Map", "2-1" }, Host.loadedScenes);

        // Each MapAt loads a fresh map; for level 7 the walk starts at the end of the 5-to-6 leg
        // and covers the single point of the 6-to-7 leg.
        walker = MapAt(7);
        Assert.Equal(walker.target5to6[1].transform.position, walker.transform.position);
        Assert.Equal(new[] { "down", "idle" }, WalkTo(walker, walker.target6to7[0]));
        // 2.05 s covers the same wait and fade as the level 2 case.
        Host.RunSeconds(2.05f);
        Assert.Equal("7-1", Host.loadedScenes.Last());

        walker = MapAt(10);
        Assert.Equal(walker.target8to9[1].transform.position, walker.transform.position);
        Assert.Equal(new[] { "up", "idle" }, WalkTo(walker, walker.target9to10[0]));
    }

    [Fact]
    public void Level8sLegEndsInTheTalkThatLoadsLevel8()
    {
        // Level 8 starts at the end of level 7's leg, and its talk box is hidden until the walk
        // ends.
        MapCharacter walker = MapAt(8);
        Dialogue4 talk = Object.FindObjectOfType<Dialogue4>();
        Assert.Equal(walker.target6to7[0].transform.position, walker.transform.position);
        Assert.False(talk.dialogueBox.activeSelf);
        WalkTo(walker, walker.target7to8[0]);
        Host.Step();
        Assert.True(talk.dialogueBox.activeSelf);
        // The talk is run until a second scene has loaded, within 20 s; the scene reached this way
        // is 8-1.
        CutsceneTests.AssertLines(talk, 3, () => Host.loadedScenes.Count > 1, 20f);
        Assert.Equal(new[] { "Map", "8-1" }, Host.loadedScenes);
    }

    // The game over scene: the rewarded video's panels and the save the reward goes to.
    static RewardAd GameOver(int level)
    {
        RewardAd ad = Make("RewardAd").AddComponent<RewardAd>();
        ad.watch = Make("Watch");
        ad.noConnection = Make("NoConnection");
        ad.noVideo = Make("NoVideo");
        ad.videoReady = Make("VideoReady");
        // The level in the save decides where the video's reward and the No button lead.
        ad.save = Save(level);
        return ad;
    }

    [Fact]
    public void GameOverOffersAVideoThatGivesLivesAndRestartsLevelOne()
    {
        RewardAd ad = GameOver(1);
        // withholdLoading holds every ad load until LoadPending is called, so the panel for a
        // video that is not ready yet can be seen.
        AdHost.withholdLoading = true;
        // The watch panel appears between 1.95 s and 2.05 s.
        Host.RunSeconds(1.95f);
        Assert.False(ad.watch.activeSelf);
        Host.RunSeconds(0.1f);
        Assert.True(ad.watch.activeSelf);

        // Reachability has not been set yet, so ShowAd shows the no-connection panel, which hides
        // again within 1.55 s.
        ad.ShowAd();
        Assert.True(ad.noConnection.activeSelf);
        Host.RunSeconds(1.55f);
        Assert.False(ad.noConnection.activeSelf);

        // With a carrier connection the ad is requested, but the withheld load keeps noVideo up
        // until LoadPending completes it and videoReady replaces it.
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        ad.ShowAd();
        Host.Step();
        Assert.True(ad.noVideo.activeSelf);
        Assert.False(ad.videoReady.activeSelf);
        AdHost.LoadPending();
        Host.Step();
        Assert.True(ad.videoReady.activeSelf);
        Assert.False(ad.noVideo.activeSelf);

        // The reward of 3 lives is set on the last requested ad; showing it writes 3 to the save
        // and, at level 1, loads scene 1 directly.
        AdHost.SetReward(AdHost.requested.Last(), "life", 3);
        ad.ShowAd();
        Host.Step();
        Assert.Equal(3, SaveData.LoadGame().lifeCount);
        Assert.Equal(new[] { "1" }, Host.loadedScenes);
    }

    [Fact]
    public void PastLevelOneTheVideoLeadsToTheMapAndNoToTheEntry()
    {
        // Reachability is set before the scene is made, so the ad loads without a LoadPending
        // call.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        RewardAd ad = GameOver(3);
        Host.Step();
        ad.ShowAd();
        Host.Step();
        // With no SetReward call the save ends with one life, and level 3 leads to the map.
        Assert.Equal(1, SaveData.LoadGame().lifeCount);
        // A second scene is built to test No, which at level 3 loads the title after the Map load
        // from the video.
        ad = GameOver(3);
        Host.Step();
        ad.No();
        Host.Step();
        Assert.Equal(new[] { "Map", "Entry" }, Host.loadedScenes);
    }

    [Fact]
    public void AGameOverSceneLoadedAgainAnswersTheVideoOnce()
    {
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // The scene is loaded twice before ShowAd; the video must still answer with a single Map
        // load, three ad requests in all and no errors.
        Host.RegisterScene("GameOver", () => GameOver(3));
        Host.LoadScene("GameOver");
        Host.Step();
        Host.LoadScene("GameOver");
        Host.Step();
        Object.FindObjectOfType<RewardAd>().ShowAd();
        Host.Step();
        Assert.Equal(new[] { "GameOver", "GameOver", "Map" }, Host.loadedScenes);
        Assert.Equal(3, AdHost.requested.Count);
        Assert.Empty(Host.errors);
    }

    [Theory]
    [InlineData("DeadlyObject")]
    [InlineData("Border")]
    [InlineData("Exit")]
    public void OneInterstitialShowsOnceLoadedAfterTheHeroDiesFallsOrClears(string end)
    {
        Level();
        // Only the exit case holds back the ad load, to show the interstitial waits for a loaded
        // ad rather than a fixed time.
        AdHost.withholdLoading = end == "Exit";
        Make("AdManager", 0f, 0f, typeof(IntAd));
        GameObject trigger = Prefabs.Trigger(end, 0f, 0.5f);
        GameObject fade = Make("Fade");
        if (end == "Border") trigger.AddComponent<Border>().screenFade = fade;
        if (end == "Exit")
        {
            trigger.AddComponent<AudioSource>();
            Exit exit = trigger.AddComponent<Exit>();
            exit.screenFade = fade;
            exit.sceneToLoad = "Map";
            exit.isJewel = true;
        }
        // Nothing is shown in the first 1.45 s; for the death and the fall the ad appears by 1.55
        // s.
        Host.RunSeconds(1.45f);
        Assert.Empty(AdHost.shown);
        if (end == "Exit")
        {
            // For the exit a further second passes with nothing shown; once LoadPending runs, the
            // ad shows within 0.1 s.
            Host.RunSeconds(1f);
            Assert.Empty(AdHost.shown);
            AdHost.LoadPending();
        }
        Host.RunSeconds(0.1f);
        Assert.Single(AdHost.shown);
        // By then a second ad has been requested; loading it and waiting 0.3 s must not show
        // another.
        Assert.Equal(2, AdHost.requested.Count);
        AdHost.LoadPending();
        Host.RunSeconds(0.3f);
        Assert.Single(AdHost.shown);
    }
}
