// The title screen, the control settings screen and the sound button.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Throws if no scene has loaded yet; each test loads Entry or Settings before reading it.
    /// </summary>
    static string LastScene { get { return Host.loadedScenes[Host.loadedScenes.Count - 1]; } }

    static void Saved(int level, int lives, int stars = 0, int bonus = 0)
    {
        // SaveGame writes all four numbers straight away, before any Step.
        SaveManager save = new GameObject("Save").AddComponent<SaveManager>();
        save.levelNo = level; save.lifeCount = lives; save.starCount = stars; save.bonusStageNo = bonus;
        SaveData.SaveGame(save);
    }

    static Entry Title()
    {
        Host.RegisterScene("Entry", () => Prefabs.TitleScreen());
        Host.LoadScene("Entry");
        Host.Step();
        return Object.FindObjectOfType<Entry>();
    }

    // The title after a tap, once all its buttons show.
    static Entry Menu()
    {
        // The 2.1 s after the tap is long enough for the header and every button to be revealed,
        // as timed in the first test.
        Entry entry = Title();
        entry.TapToStart();
        Host.RunSeconds(2.1f);
        return entry;
    }

    [Fact]
    public void TapToStartShowsTheMenuAndNewGameStartsLevelOne()
    {
        // A paused game, zero time scale, paused audio, a kept SoundManager and two dialogue keys
        // are set first so the title's load can be seen to clear each.
        PausePlay.paused = true; Time.timeScale = 0f; AudioListener.pause = true;
        Object.DontDestroyOnLoad(new GameObject("SoundManager"));
        PlayerPrefs.SetInt("dialogueNo1", 3); PlayerPrefs.SetInt("dialogueNo2", 5);
        Entry entry = Title();
        // Loading the title unpauses, puts the time scale back to 1 and removes the SoundManager
        // that DontDestroyOnLoad had kept.
        Assert.False(PausePlay.paused || AudioListener.pause || GameObject.Find("SoundManager"));
        Assert.Equal(1f, Time.timeScale);
        Animator header = entry.header.GetComponent<Animator>();

        entry.TapToStart();
        // The header's Animator is still off 59/60 s after the tap and on after one more Step.
        Host.RunSeconds(59 / 60f);
        Assert.False(header.enabled);
        Host.Step();
        Assert.True(header.enabled);
        Assert.False(entry.tapToStart.activeSelf);
        Host.RunSeconds(0.7f);
        // With no game in progress only new game (index 1) shows at this point; continue (0) stays
        // hidden and button 2 is not out yet.
        Assert.True(entry.mainButtons[1].activeSelf);
        Assert.False(entry.mainButtons[0].activeSelf || entry.mainButtons[2].activeSelf);
        // Pressed before buttons 2 and 3 appear, NewGame leaves the save at level 0.
        entry.NewGame();
        Assert.Equal(0, SaveData.LoadGame().levelNo);
        Host.RunSeconds(0.4f);
        Assert.True(entry.mainButtons[2].activeSelf && entry.mainButtons[3].activeSelf);

        // Once every button shows, NewGame sets level 1, deletes both dialogue keys and plays the
        // button's animation, which is off again a second later.
        entry.NewGame();
        Animator button = entry.mainButtons[1].GetComponent<Animator>();
        Assert.True(button.enabled);
        Assert.Equal(1, SaveData.LoadGame().levelNo);
        Assert.False(PlayerPrefs.HasKey("dialogueNo1") || PlayerPrefs.HasKey("dialogueNo2"));
        Host.RunSeconds(1f);
        Assert.False(button.enabled);
        // The fade shows while Entry is still the last scene; scene 1 loads a second later.
        Assert.True(entry.fadeScreen.activeSelf);
        Assert.Equal("Entry", LastScene);
        Host.RunSeconds(1f);
        Assert.Equal("1", LastScene);
    }

    [Fact]
    public void GameInProgressWarnsBeforeNewGameAndContinueGoesToItsLevel()
    {
        // Level 4 with 2 lives is a game in progress, so continue (0) shows in place of new game
        // (1).
        Saved(4, 2, 12, 2);
        Entry entry = Title();
        entry.TapToStart();
        Host.RunSeconds(1.5f);
        Assert.True(entry.mainButtons[0].activeSelf);
        Assert.False(entry.mainButtons[1].activeSelf);
        Host.RunSeconds(0.6f);
        // NewGame with a game in progress opens the warning; NoNewGame closes it and the save
        // keeps level 4.
        entry.NewGame();
        Assert.True(entry.newGameWarning.activeSelf);
        entry.NoNewGame();
        Assert.False(entry.newGameWarning.activeSelf);
        Assert.Equal(4, SaveData.LoadGame().levelNo);
        entry.Continue();
        Host.RunSeconds(2f);
        Assert.Equal("Map", LastScene);

        entry = Menu();
        entry.NewGame();
        // YesNewGame resets the save to level 1, 3 lives, 0 stars and bonus 0, then loads scene 1.
        entry.YesNewGame();
        Assert.False(entry.newGameWarning.activeSelf);
        GameData data = SaveData.LoadGame();
        Assert.Equal(new[] { 1, 3, 0, 0 }, new[] { data.levelNo, data.lifeCount, data.starCount, data.bonusStageNo });
        Host.RunSeconds(2f);
        Assert.Equal("1", LastScene);

        // Continue at level 1 loads scene 1 rather than the map.
        Menu().Continue();
        Host.RunSeconds(2f);
        Assert.Equal("1", LastScene);
        Menu().Settings();
        Host.RunSeconds(2f);
        Assert.Equal("Settings", LastScene);
        Menu().Exit();
        Host.RunSeconds(1f);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void NoLivesLeftHidesContinueAndNewGameStartsAtOnce()
    {
        // With zero lives continue stays hidden and NewGame neither warns nor waits: level 1 is
        // saved at once.
        Saved(4, 0);
        Entry entry = Menu();
        Assert.False(entry.mainButtons[0].activeSelf);
        entry.NewGame();
        Assert.False(entry.newGameWarning.activeSelf);
        Assert.Equal(1, SaveData.LoadGame().levelNo);
    }

    static ButtonPrefs Settings()
    {
        Host.RegisterScene("Settings", () => Prefabs.ControlSettings());
        Host.LoadScene("Settings");
        Host.Step();
        return Object.FindObjectOfType<ButtonPrefs>();
    }

    [Fact]
    public void ControlsStartAtDefaultsAndSaveKeepsAMovedButtonAndOpacity()
    {
        ButtonPrefs prefs = Settings();
        // With nothing saved, the jump button is at its default position and the opacity reads
        // 60%.
        Assert.Equal(new Vector2(-155.2f, 59f), prefs.jump.anchoredPosition);
        Assert.Equal("60%", prefs.sliderText.text);
        // JumpPos moves the jump button to the mouse at screen (1440, 810), giving an anchored
        // position of about (4.444, 2.5), and marks the settings unsaved.
        Input.SetMouse(new Vector3(1440f, 810f));
        prefs.GetComponent<ButtonPositions>().JumpPos();
        Assert.False(ButtonPrefs.saved);
        Assert.Equal(4.444f, prefs.jump.anchoredPosition.x, 3);
        Assert.Equal(2.5f, prefs.jump.anchoredPosition.y, 3);
        // Moving the slider updates the label and every button's alpha by the next Step.
        prefs.slider.value = 0.35f;
        Host.Step();
        Assert.Equal("35%", prefs.sliderText.text);
        Assert.All(prefs.buttons, b => Assert.Equal(0.35f, b.color.a));

        // The six positions are read before Save and compared after a reload, so Save has to store
        // every button as well as the slider.
        Vector2[] layout = Layout(prefs);
        prefs.Save();
        Assert.True(prefs.savedText.activeSelf);
        Host.RunSeconds(1f);
        Assert.False(prefs.savedText.activeSelf);
        // Back after a save goes straight to Entry with no warning.
        prefs.Back();
        Host.Step();
        Assert.Equal("Entry", LastScene);

        prefs = Settings();
        Assert.Equal(layout, Layout(prefs));
        Assert.Equal(0.35f, prefs.slider.value);
    }

    static Vector2[] Layout(ButtonPrefs p)
    {
        // The order is left, right, up, swap, jump, hit, the same on both sides of the comparison.
        return new[] { p.leftDir, p.rightDir, p.upDir, p.swap, p.jump, p.hit }.Select(r => r.anchoredPosition).ToArray();
    }

    [Fact]
    public void BackWithUnsavedChangesWarnsAndResetRestoresDefaults()
    {
        ButtonPrefs prefs = Settings();
        Input.SetMouse(new Vector3(1440f, 810f));
        prefs.GetComponent<ButtonPositions>().HitPos();
        // Back after an unsaved move shows the warning after a Step; No closes it and stays on the
        // screen.
        prefs.Back();
        Host.Step();
        Assert.True(prefs.warning.activeSelf);
        prefs.No();
        Assert.False(prefs.warning.activeSelf);

        prefs.Save();
        // Moving the slider after saving makes the settings unsaved again, so Back warns at once.
        prefs.slider.value = 0.8f;
        prefs.Back();
        Assert.True(prefs.warning.activeSelf);
        // ResetSettings puts the hit button and the slider back to their defaults; Yes then leaves
        // for Entry.
        prefs.ResetSettings();
        Assert.Equal(new Vector2(-53.09998f, 59f), prefs.hit.anchoredPosition);
        Assert.Equal(0.6f, prefs.slider.value);
        prefs.Yes();
        Host.Step();
        Assert.Equal(new[] { "Settings", "Entry" }, Host.loadedScenes);
    }

    [Fact]
    public void SoundButtonTogglesTheVolumeAndItsSprites()
    {
        Title();
        SoundButton sound = Object.FindObjectOfType<SoundButton>();
        // Each press flips the listener's volume between 0 and 1 and swaps both the normal and the
        // pressed sprite.
        sound.Sound();
        Host.Step();
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal("SoundOff", sound.GetComponent<Image>().sprite.name);
        Assert.Equal("SoundOffPressed", sound.GetComponent<Button>().spriteState.pressedSprite.name);
        sound.Sound();
        Host.Step();
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal("SoundOn", sound.GetComponent<Image>().sprite.name);
    }
}
