// The level's HUD, its on-screen controls and the pause button, on a level with Fred.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Builds the HUD, and a level with Fred where needed, to check how ControllerManager shows and
/// places the on-screen buttons. Layout and opacity saved in a settings scene are checked in the
/// level, together with the life, star, heart and hero header displays. Dialogue, pause and death
/// hide the controls; the bird stage and the climb spots change which buttons show; the buttons'
/// enter and exit calls drive the hero. PausePlay's pause and main-menu confirmation are checked as
/// well.
/// </summary>
public class HudTests : GameTest
{
    /// <summary>
    /// Shown needs the panel and every main button active, and Hidden needs all of them off, so a
    /// mixed state passes neither.
    /// </summary>
    static bool Shown(ControllerManager hud) { return hud.panel.activeSelf && hud.mainButtons.All(b => b.activeSelf); }

    static bool Hidden(ControllerManager hud) { return !hud.panel.activeSelf && hud.mainButtons.All(b => !b.activeSelf); }

    static Vector2 At(GameObject button) { return ((RectTransform)button.transform).anchoredPosition; }

    static string Sprite<T>() where T : Component { return Object.FindObjectOfType<T>().GetComponent<Image>().sprite.name; }

    // A level with its HUD, Fred standing.
    static ControllerManager Hud()
    {
        // The HUD exists before Level() spawns Fred.
        ControllerManager hud = Prefabs.Hud();
        Level();
        Host.RunSeconds(0.2f);
        return hud;
    }

    [Fact]
    public void SavedLayoutReachesTheLevelAndTheHudShowsLivesStarsHeartsAndHero()
    {
        Host.RegisterScene("Settings", () => Prefabs.ControlSettings());
        Host.LoadScene("Settings");
        Host.Step();
        ButtonPrefs prefs = Object.FindObjectOfType<ButtonPrefs>();
        // The mouse position is where JumpPos places the jump button. The slider value becomes the
        // buttons' alpha, and Save stores both before the level loads.
        Input.SetMouse(new Vector3(1440f, 810f));
        prefs.GetComponent<ButtonPositions>().JumpPos();
        prefs.slider.value = 0.3f;
        prefs.Save();
        Host.LoadScene("1");

        ControllerManager hud = Hud();
        Assert.Equal(prefs.jump.anchoredPosition, At(hud.mainButtons[2]));
        Assert.Equal(new Vector2(101.5f, 160.9f), At(hud.climbButton));
        // The saved position reaches the jump button (mainButtons[2]), and the 0.3 alpha reaches
        // every main button and the climb button.
        Assert.All(hud.mainButtons.Append(hud.climbButton), b => Assert.Equal(0.3f, b.GetComponent<Image>().color.a));
        Assert.True(Shown(hud) && !hud.climbButton.activeSelf);
        Assert.Equal("3 0", hud.lifeText.text + " " + hud.starText.text);
        Assert.Equal("FredHeader", Sprite<PlayerHeader>());
        // The images named "1" to "5" show one per heart, so 3 hearts leave the first three
        // enabled.
        Assert.Equal(new[] { true, true, true, false, false }, Enumerable.Range(1, 5).Select(i => GameObject.Find(i.ToString()).GetComponent<Image>().enabled));

        // One more star after 29 is expected to give a life, 3 → 4, reset the star text to 0 and
        // play "LifeUp".
        Controller2D.starCount = 29;
        Prefabs.Trigger("Star", 0f, 0.45f, 0.2f, 0.2f);
        Host.Step(2);
        Assert.Equal("4 0", hud.lifeText.text + " " + hud.starText.text);
        Assert.Equal("LifeUp", hud.GetComponent<AudioSource>().lastClip.name);
        Input.PressKey(KeyCode.Q);
        Host.Step(2);
        Assert.Equal("BarneyHeader", Sprite<PlayerHeader>());
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void ControlsHideForADialogueAPauseAndDeath()
    {
        ControllerManager hud = Hud();
        // Without saved settings, the jump button sits at this position with alpha 0.6.
        Assert.Equal(new Vector2(-155.2f, 59.00002f), At(hud.mainButtons[2]));
        Assert.Equal(0.6f, hud.mainButtons[2].GetComponent<Image>().color.a);
        // An object named "DialogueBox" hides the controls. After it is destroyed, they return
        // within two frames.
        GameObject box = new GameObject("DialogueBox");
        Host.Step();
        Assert.True(Hidden(hud));
        Object.Destroy(box);
        Host.Step(2);
        Assert.True(Shown(hud));
        Object.FindObjectOfType<PausePlay>().Pause();
        Host.Step();
        Assert.True(Hidden(hud));
        Object.FindObjectOfType<PausePlay>().Resume();
        Prefabs.Trigger("DeadlyObject", 0f, 0.45f);
        Host.Step(2);
        Assert.True(Hidden(hud));
    }

    [Fact]
    public void BirdStageShowsTheHitButtonAndTheBirdHeader()
    {
        ControllerManager hud = Prefabs.Hud();
        new GameObject("TheBird");
        Host.Step();
        // In a bird stage, only the hit button at index 3 shows among the first four.
        Assert.Equal(new[] { false, false, false, true }, hud.mainButtons.Take(4).Select(b => b.activeSelf));
        Assert.True(hud.panel.activeSelf);
        Assert.Equal("BirdHeader", Sprite<PlayerHeader>());
    }

    [Fact]
    public void ClimbButtonShowsOnALedgeInADoorAndOnABar()
    {
        ControllerManager hud = Hud();
        // The climb spots are a ledge top at 1.5 just left of Fred, a door at x 2 and a bar at x
        // 3.5.
        Prefabs.Ground(-0.42f, 0.75f, 0.4f, 1.5f);
        Prefabs.Trigger("Door", 2f, 0.5f).AddComponent<Door>();
        Prefabs.Ground(3.5f, 1.65f, 1f, 0.1f, "Bar").layer = LayerMask.NameToLayer("Bar");
        Input.PressKey(KeyCode.Space);
        Assert.True(Host.RunUntil(() => hud.climbButton.activeSelf, 0.5f) && Fred.hanging);
        Input.ReleaseKey(KeyCode.Space);
        Host.RunSeconds(1f);
        Assert.False(hud.climbButton.activeSelf);

        Hold(KeyCode.RightArrow, 0.8f);
        Assert.True(hud.climbButton.activeSelf);
        Hold(KeyCode.RightArrow, 0.6f);
        Assert.False(hud.climbButton.activeSelf);

        Input.PressKey(KeyCode.Q);
        Host.Step(2);
        Input.PressKey(KeyCode.Space);
        Assert.True(Host.RunUntil(() => hud.climbButton.activeSelf, 0.5f) && Barney.hanging);
    }

    [Fact]
    public void OnScreenButtonsMoveJumpSwingAndSwapTheHero()
    {
        ControllerManager hud = Hud();
        Prefabs.Trigger("Jumper", 2.5f, 0.5f);
        DirectionButton dir = hud.GetComponent<DirectionButton>();
        JumpButton jump = hud.mainButtons[2].GetComponent<JumpButton>();
        jump.EnterJump();
        Assert.Equal("Jump", jump.GetComponent<AudioSource>().lastClip.name);
        Host.Step(3);
        jump.ExitJump();
        // Releasing after three frames cuts his rise to minJumpVelocity.
        Assert.Equal(Fred.minJumpVelocity, Fred.velocity.y);
        Host.RunSeconds(1f);

        dir.DirRightEnter();
        Host.RunSeconds(1f);
        Assert.Equal("RightButtonPressed", dir.buttons[1].sprite.name);
        dir.DirRightExit();
        Assert.InRange(Hero.transform.position.x, 2.3f, 2.6f);
        jump.EnterJump();
        Assert.Equal("JumpHigh", jump.GetComponent<AudioSource>().lastClip.name);
        Host.Step();
        // From the jumper at x 2.5, EnterJump plays "JumpHigh" and launches above 1.5 ×
        // maxJumpVelocity.
        Assert.True(Fred.velocity.y > Fred.maxJumpVelocity * 1.5f);
        Host.RunSeconds(2f);

        hud.mainButtons[3].GetComponent<HitButton>().EnterHit();
        Host.Step();
        Assert.True(Fred.hitting);
        Assert.Equal("FredHit", Hero.GetComponent<AudioSource>().lastClip.name);
        hud.mainButtons[4].GetComponent<SwapButton>().SwapEnter();
        Host.Step(2);
        Assert.Equal("Barney", Hero.name);
    }

    [Fact]
    public void PauseStopsTheGameAndMainMenuAsksFirst()
    {
        Hud();
        PausePlay pause = Object.FindObjectOfType<PausePlay>();
        GameObject screen = pause.pauseButtons[0].transform.parent.gameObject;
        pause.Pause();
        Host.Step();
        // With timeScale at 0, holding the right arrow leaves him at x 0.
        Hold(KeyCode.RightArrow, 0.5f);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioListener.pause && screen.activeSelf && !pause.GetComponent<Button>().interactable);
        Assert.Equal(0f, Hero.transform.position.x);
        pause.Resume();
        Host.Step();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(AudioListener.pause || screen.activeSelf || !pause.GetComponent<Button>().interactable);

        pause.MainMenu();
        // MainMenu shows the warning and disables the pause buttons until No undoes both. Yes
        // loads "Entry".
        Assert.True(pause.warning.activeSelf && pause.pauseButtons.All(b => !b.interactable));
        pause.No();
        Assert.False(pause.warning.activeSelf || pause.pauseButtons.Any(b => !b.interactable));
        pause.MainMenu();
        pause.Yes();
        Host.Step();
        Assert.Equal("Entry", Host.loadedScenes.Last());
    }
}
