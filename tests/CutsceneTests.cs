// The level intros, the volcano cutscene, the outro and the stage music.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each test builds a cutscene or music manager the way its scene holds it, then drives it with
/// Host and checks its lines, objects and scene loads.
/// </summary>
public class CutsceneTests : GameTest
{
    // Plays a cutscene until done() and checks that its text field showed the script's lines
    // fullText1..n in full and in order, each typed after the one before had ended.
    internal static void AssertLines(MonoBehaviour d, int n, Func<bool> done, float seconds)
    {
        // get reads a field by name from the script's runtime type, public or private. A name the
        // type lacks gives a null FieldInfo, and reading it throws.
        Func<string, object> get = f => d.GetType().GetField(f, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(d);
        Text field = (Text)get("textField");
        List<string> lines = new List<string>();
        string last = "";
        Assert.True(Host.RunUntil(() =>
        {
            // A line counts as finished when the field stops extending it. "Hel" then "Hello" is
            // still typing, but "W" after "Hello" records "Hello". A cleared field "" also records
            // the line before it, and the next text then extends "".
            if (!field.text.StartsWith(last, StringComparison.Ordinal)) lines.Add(last);
            last = field.text;
            return done();
        }, seconds));
        // The text still showing when done() turns true is recorded as the last line.
        lines.Add(last);
        // Each fullTextN is trimmed at its end before comparing, so trailing whitespace in the
        // script need not appear in the field.
        Assert.Equal(Enumerable.Range(1, n).Select(i => ((string)get("fullText" + i)).TrimEnd()), lines);
    }

    // The parts every cutscene holds: a dialogue box with its text and the speaker's icon, a fade
    // screen and the typing sound.
    static void Parts(MonoBehaviour d, string box, string fade, string source = "source", string clip = "clip")
    {
        // The text and icon are children of the box, so hiding the box hides them too. The fade
        // starts inactive, and the typing source is on the cutscene object with playOnAwake off.
        GameObject dialogueBox = Make("DialogueBox");
        Text text = Make("Text").AddComponent<Text>();
        text.transform.SetParent(dialogueBox.transform);
        GameObject icon = Make("Icon", 0f, 0f, typeof(Animator));
        icon.transform.SetParent(dialogueBox.transform);
        GameObject screenFade = Make("ScreenFade");
        screenFade.SetActive(false);
        AudioSource typing = d.gameObject.AddComponent<AudioSource>();
        typing.playOnAwake = false;
        // Field names are passed in because the scripts name these references differently; each
        // Set fills the field given by that string.
        Prefabs.Set(d, box, dialogueBox);
        Prefabs.Set(d, fade, screenFade);
        Prefabs.Set(d, "icon", icon);
        Prefabs.Set(d, "textField", text);
        Prefabs.Set(d, source, typing);
        Prefabs.Set(d, clip, Prefabs.Clip("Type", 0.05f));
    }

    // A level's start as its scene holds it: the intro, then the camera, ground and hero manager.
    static MonoBehaviour Intro(int no)
    {
        MonoBehaviour intro;
        if (no == 1)
        {
            Dialogue1 d = Make("Dialogue1").AddComponent<Dialogue1>();
            Parts(d, "dialogueBox", "fadeScreen");
            d.fred = Make("CutsceneFred", 0f, 0.5f);
            d.barney = Make("CutsceneBarney", -4f, 0.5f, typeof(Animator));
            d.barneyPos = Make("BarneyPos", -1f, 0.5f);
            d.sound = Make("DialogueSound", 0f, 0f, typeof(AudioSource));
            intro = d;
        }
        else
        {
            Dialogue3 d = Make("Dialogue3").AddComponent<Dialogue3>();
            Parts(d, "dialougeBox", "screenFade");
            d.fred = Make("CutsceneFred");
            d.mrSlate = Make("MrSlate");
            intro = d;
        }
        // The camera, ground and PlayerManager are made after the intro, as the level scene would
        // hold them.
        Prefabs.MainCamera();
        Prefabs.Ground(0f, -0.5f, 10f, 1f);
        Prefabs.PlayerManager(0f, 0.5f);
        return intro;
    }

    [Theory]
    [InlineData(1, false)]
    [InlineData(3, false)]
    [InlineData(1, true)]
    [InlineData(3, true)]
    public void AnIntroHoldsTheLevelOnTheFirstVisitOnlyAndSkipEndsIt(int no, bool skip)
    {
        MonoBehaviour d = null;
        Host.RegisterScene("1-1", () => d = Intro(no));
        Host.LoadScene("1-1");
        // One step into the first visit, the intro has disabled PlayerManager and no Fred exists
        // yet.
        Host.Step();
        PlayerManager manager = Object.FindObjectOfType<PlayerManager>();
        Assert.False(manager.enabled);
        Assert.Null(Hero);
        if (skip)
        {
            // Skip is called 1 s in, and 1.25 s is allowed for the fade before Fred is expected.
            Host.RunSeconds(1f);
            d.GetType().GetMethod("Skip").Invoke(d, null);
            Host.RunSeconds(1.25f);
        }
        else
        {
            bool faded = false;
            // GameObject.Find sees only active objects, so faded records whether the fade was ever
            // shown. Intro 1 has six lines and intro 3 has three.
            AssertLines(d, no == 1 ? 6 : 3, () => { faded |= GameObject.Find("ScreenFade") != null; return manager.enabled; }, 30f);
            Host.RunSeconds(0.25f);
            Assert.True(faded);
            if (d is Dialogue1 one)
            {
                // Barney ends on barneyPos with his walk flag cleared.
                Assert.Equal(one.barneyPos.transform.position, one.barney.transform.position);
                Assert.False(one.barney.GetComponent<Animator>().GetBool("walk"));
            }
        }
        Assert.Equal("Fred", Hero.name);
        Assert.False(GameObject.Find("DialogueBox") || GameObject.Find("ScreenFade"));
        Assert.Equal(1, PlayerPrefs.GetInt(no == 1 ? "dialogueNo1" : "dialogueNo2"));
        if (skip) return;
        Host.LoadScene("1-1");
        Host.Step();
        Assert.Equal("Fred", Hero.name);
        Assert.Null(GameObject.Find("DialogueBox"));
    }

    static AudioSource Music(GameObject on, string clip, bool loop)
    {
        AudioSource source = on.AddComponent<AudioSource>();
        // Clips are 1 s long, so the intro-then-theme tests wait 1.05 s for the switch.
        source.clip = Prefabs.Clip(clip, 1f);
        source.loop = loop;
        return source;
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void VolcanoCutscenePlaysTheVolcanoAndLavaScenesAndItsLinesThenLoadsTheMap(bool skip)
    {
        Dialogue2 d = Make("Cutscene", 0f, 0f, typeof(Animator)).AddComponent<Dialogue2>();
        Parts(d, "dialogueBox", "screenFade");
        d.fred = Make("Fred", -2f, 0f, typeof(Animator));
        d.barney = Make("Barney", -2.7f, 0f, typeof(Animator));
        // Barney is a child of Fred, so he moves with him.
        d.barney.transform.SetParent(d.fred.transform);
        d.rightPos = Make("RightPos");
        d.volcano = Make("Volcano");
        d.boulderPos = Make("BoulderPos", 0f, 3f);
        d.smallLavaMask = Make("SmallLavaMask");
        d.bigLavaMask = Make("BigLavaMask");
        d.gazoo = Make("Gazoo");
        d.lavaSound = Make("LavaSound", 0f, 0f, typeof(AudioSource));
        d.cutsceneTheme = Make("CutsceneTheme", 0f, 0f, typeof(AudioSource));
        d.boulder = Host.Prefab(Make("Boulder", 0f, 0f, typeof(Rigidbody2D))).GetComponent<Rigidbody2D>();
        if (skip)
        {
            // A skip at 3 s loads Map within 1.05 s, and Map is the only scene loaded.
            Host.RunSeconds(3f);
            d.Skip();
            Host.RunSeconds(1.05f);
            Assert.Equal(new[] { "Map" }, Host.loadedScenes);
            return;
        }
        // Fred walks to rightPos within 2 s, and one step later neither Fred nor Barney is
        // walking.
        Assert.True(Host.RunUntil(() => d.fred.transform.position == d.rightPos.transform.position, 2f));
        Host.Step();
        Assert.False(d.fred.GetComponent<Animator>().GetBool("walk") || d.barney.GetComponent<Animator>().GetBool("walk"));
        bool volcano = false;
        // The run ends only after the volcano was seen active at some point and a scene has
        // loaded. By then both lava masks are below y 0 and Barney is left of rightPos.
        AssertLines(d, 10, () => (volcano |= d.volcano.activeSelf) && Host.loadedScenes.Count > 0, 60f);
        Assert.True(d.lavaSound.activeSelf && d.cutsceneTheme.activeSelf && d.gazoo.activeSelf);
        Assert.True(d.smallLavaMask.transform.position.y < 0f && d.bigLavaMask.transform.position.y < 0f);
        Assert.True(d.barney.transform.position.x < d.rightPos.transform.position.x);
        Assert.Equal(new[] { "Map" }, Host.loadedScenes);
    }

    [Fact]
    public void OutroStopsTheLavaShowsItsImagesAndLinesThenLoadsTheEntry()
    {
        Outro o = Make("Outro").AddComponent<Outro>();
        Parts(o, "dialogueBox", "fadeScreen", "source2", "textClip");
        o.volcano = Make("Volcano");
        o.smallLavaStop = Make("SmallLavaStop");
        o.volcanoBottom = Make("VolcanoBottom");
        o.bigLavaStop = Make("BigLavaStop");
        o.outroImage = Make("OutroImage");
        o.outroImage2 = Make("OutroImage2");
        o.lavaSource = Music(o.gameObject, "Lava", true);
        o.source = Music(o.gameObject, "OutroTheme", true);
        o.finalJingle = Prefabs.Clip("Jingle", 2f);
        // The four lines play through; then the lava and theme sources are disabled, the jingle
        // plays on source2 and Entry loads.
        AssertLines(o, 4, () => Host.loadedScenes.Count > 0, 40f);
        Assert.True(o.smallLavaStop.activeSelf && o.bigLavaStop.activeSelf && o.outroImage.activeSelf && o.outroImage2.activeSelf);
        Assert.False(o.lavaSource.enabled || o.source.enabled);
        Assert.Contains("Jingle", o.source2.played);
        Assert.Equal(new[] { "Entry" }, Host.loadedScenes);
    }

    [Fact]
    public void PortraitSwapsItsPictureEveryOneAndAHalfSeconds()
    {
        Portrait p = Make("Portrait").AddComponent<Portrait>();
        p.upPos = Make("Up", 0f, 1f);
        p.downPos = Make("Down", 0f, -1f);
        p.portait = Make("Picture", 0f, 1f);
        SpriteRenderer picture = p.portait.AddComponent<SpriteRenderer>();
        picture.sprite = p.normal = Prefabs.Sprite("Portrait");
        p.empty = Prefabs.Sprite("Empty");
        // 1.45 s and 1.55 s bracket the swap at 1.5 s, and at 3.05 s the normal picture is back.
        Host.RunSeconds(1.45f);
        Assert.Same(p.normal, picture.sprite);
        Host.RunSeconds(0.1f);
        Assert.Same(p.empty, picture.sprite);
        Host.RunSeconds(1.5f);
        Assert.Same(p.normal, picture.sprite);
    }

    [Fact]
    public void Stage1ThemePlaysItsIntroOnceNoDialogueSoundRemainsThenTheTheme()
    {
        GameObject dialogueSound = Make("DialogueSound");
        Stage1Theme music = Make("SoundManager").AddComponent<Stage1Theme>();
        music.introSource = Music(music.gameObject, "Intro", false);
        music.themeSource = Music(music.gameObject, "Theme", true);
        // While an active DialogueSound object exists, neither clip plays. Once it is hidden, the
        // intro plays and the theme stays disabled until the 1 s intro ends.
        Host.RunSeconds(0.5f);
        Assert.False(music.introSource.isPlaying || music.themeSource.isPlaying);
        dialogueSound.SetActive(false);
        Host.Step();
        Assert.True(music.introSource.isPlaying);
        Assert.False(music.themeSource.enabled);
        Host.RunSeconds(1.05f);
        Assert.True(music.themeSource.isPlaying);
    }

    static T SoundManager<T>() where T : Component
    {
        GameObject go = Make("SoundManager");
        // The test counts sound managers by this tag across scene loads.
        go.tag = "SoundManager";
        return go.AddComponent<T>();
    }

    [Fact]
    public void Stage3And5ThemesKeepOneSoundManagerAcrossLoadsUntilTheMap()
    {
        Host.RegisterScene("3-1", () => SoundManager<Stage3Theme>());
        Host.RegisterScene("5-1", () =>
        {
            Stage5Theme m = SoundManager<Stage5Theme>();
            m.introSource = Music(m.gameObject, "Intro", false);
            m.themeSource = Music(m.gameObject, "Theme", true);
        });
        Host.RegisterScene("Map", () => Make("MapManager", 0f, 0f, typeof(MapManager)));
        // Loading 3-1 a second time must leave only the first manager, and loading Map must remove
        // it.
        Host.LoadScene("3-1");
        Host.Step();
        GameObject kept = GameObject.FindGameObjectWithTag("SoundManager");
        Host.LoadScene("3-1");
        Host.Step();
        Assert.Equal(new[] { kept }, GameObject.FindGameObjectsWithTag("SoundManager"));
        Host.LoadScene("Map");
        Host.Step();
        Assert.Empty(GameObject.FindGameObjectsWithTag("SoundManager"));

        Host.LoadScene("5-1");
        Host.Step();
        Stage5Theme music = Object.FindObjectOfType<Stage5Theme>();
        Assert.True(music.introSource.isPlaying);
        Assert.False(music.themeSource.enabled);
        // The reload comes after the intro has ended. The same manager survives it and keeps the
        // theme playing rather than restarting the intro.
        Host.RunSeconds(1.05f);
        Host.LoadScene("5-1");
        Host.Step();
        Assert.Equal(new[] { music.gameObject }, GameObject.FindGameObjectsWithTag("SoundManager"));
        Assert.True(music.themeSource.isPlaying && !music.introSource.isPlaying);
    }
}
