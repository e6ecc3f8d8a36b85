// J36-J39: the level intros, the volcano cutscene, the outro and the stage music.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class CutsceneTests : GameTest
{
    // Plays a cutscene until done() and checks that its text field showed the script's lines
    // fullText1..n in full and in order, each typed after the one before had ended.
    internal static void AssertLines(MonoBehaviour d, int n, Func<bool> done, float seconds)
    {
        Text field = (Text)Get(d, "textField");
        List<string> lines = new List<string>();
        string last = "";
        Assert.True(Host.RunUntil(() =>
        {
            if (!field.text.StartsWith(last, StringComparison.Ordinal)) lines.Add(last);
            last = field.text;
            return done();
        }, seconds));
        lines.Add(last);
        Assert.Equal(Enumerable.Range(1, n).Select(i => ((string)Get(d, "fullText" + i)).TrimEnd()), lines);
    }

    static object Get(object o, string field)
    {
        return o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
    }

    // The parts every cutscene holds: a dialogue box with its text and the speaker's icon, a fade
    // screen and the typing sound.
    static void Parts(MonoBehaviour d, string box, string fade, string source = "source", string clip = "clip")
    {
        GameObject dialogueBox = Make("DialogueBox");
        Text text = Make("Text").AddComponent<Text>();
        text.transform.SetParent(dialogueBox.transform);
        GameObject icon = Make("Icon", 0f, 0f, typeof(Animator));
        icon.transform.SetParent(dialogueBox.transform);
        AudioSource typing = d.gameObject.AddComponent<AudioSource>();
        typing.playOnAwake = false;
        Prefabs.Set(d, box, dialogueBox);
        GameObject screenFade = Make("ScreenFade");
        screenFade.SetActive(false);
        Prefabs.Set(d, fade, screenFade);
        Prefabs.Set(d, "icon", icon);
        Prefabs.Set(d, "textField", text);
        Prefabs.Set(d, source, typing);
        Prefabs.Set(d, clip, Prefabs.Clip("Type", 0.05f));
    }

    // A level's start as its scene holds it: the intro first, then the camera, ground and hero manager.
    static void Stage()
    {
        Prefabs.MainCamera();
        Prefabs.Ground(0f, -0.5f, 10f, 1f);
        Prefabs.PlayerManager(0f, 0.5f);
    }

    static Dialogue1 Intro1()
    {
        Dialogue1 d = Make("Dialogue1").AddComponent<Dialogue1>();
        Parts(d, "dialogueBox", "fadeScreen");
        d.fred = Make("CutsceneFred", 0f, 0.5f);
        d.barney = Make("CutsceneBarney", -4f, 0.5f, typeof(Animator));
        d.barneyPos = Make("BarneyPos", -1f, 0.5f);
        d.sound = Make("DialogueSound", 0f, 0f, typeof(AudioSource));
        Stage();
        return d;
    }

    static Dialogue3 Intro3()
    {
        Dialogue3 d = Make("Dialogue3").AddComponent<Dialogue3>();
        Parts(d, "dialougeBox", "screenFade");
        d.fred = Make("CutsceneFred");
        d.mrSlate = Make("MrSlate");
        Stage();
        return d;
    }

    [Fact]
    public void FirstVisitPlaysDialogue1ThenHandsTheLevelOverAndALaterVisitSkipsIt()
    {
        Dialogue1 d = null;
        Host.RegisterScene("1-1", () => d = Intro1());
        Host.LoadScene("1-1");
        Host.Step();
        PlayerManager manager = Object.FindObjectOfType<PlayerManager>();
        Assert.False(manager.enabled);
        Assert.Null(Hero);
        Assert.True(d.barney.GetComponent<Animator>().GetBool("walk"));
        bool faded = false;
        AssertLines(d, 6, () => { faded |= d.fadeScreen.activeSelf; return !d.sound.activeSelf; }, 30f);
        Assert.Equal(d.barneyPos.transform.position, d.barney.transform.position);
        Assert.False(d.barney.GetComponent<Animator>().GetBool("walk"));
        Assert.True(faded && manager.enabled && !d.fadeScreen.activeSelf && !d.dialogueBox.activeSelf);
        Assert.Equal("Fred", Hero.name);
        Assert.Equal(1, PlayerPrefs.GetInt("dialogueNo1"));

        Host.LoadScene("1-1");
        Host.Step();
        Assert.False(d.dialogueBox.activeSelf || d.barney.activeSelf || d.sound.activeSelf);
        Assert.Equal("Fred", Hero.name);
    }

    [Fact]
    public void FirstVisitPlaysDialogue3ThenHandsTheLevelOverAndALaterVisitSkipsIt()
    {
        Dialogue3 d = null;
        Host.RegisterScene("3-1", () => d = Intro3());
        Host.LoadScene("3-1");
        Host.Step();
        PlayerManager manager = Object.FindObjectOfType<PlayerManager>();
        Assert.False(manager.enabled);
        bool faded = false;
        AssertLines(d, 3, () => { faded |= d.screenFade.activeSelf; return manager.enabled; }, 20f);
        Host.Step();
        Assert.True(faded && !d.screenFade.activeSelf && !d.dialougeBox.activeSelf && !d.fred.activeSelf);
        Assert.Equal("Fred", Hero.name);
        Assert.Equal(1, PlayerPrefs.GetInt("dialogueNo2"));

        Host.LoadScene("3-1");
        Host.Step();
        Assert.False(d.dialougeBox.activeSelf);
        Assert.Equal("Fred", Hero.name);
    }

    [Fact]
    public void SkipEndsEitherIntroAtOnce()
    {
        Action skip = null;
        Host.RegisterScene("1-1", () => skip = Intro1().Skip);
        Host.RegisterScene("3-1", () => skip = Intro3().Skip);
        foreach (string scene in new[] { "1-1", "3-1" })
        {
            Host.LoadScene(scene);
            Host.RunSeconds(1f);
            skip();
            Host.RunSeconds(1.25f);
            Assert.True(Object.FindObjectOfType<PlayerManager>().enabled);
            Assert.Equal("Fred", Hero.name);
            Assert.False(GameObject.Find("DialogueBox") || GameObject.Find("ScreenFade"));
        }
        Assert.Equal(1, PlayerPrefs.GetInt("dialogueNo1"));
        Assert.Equal(1, PlayerPrefs.GetInt("dialogueNo2"));
    }
}
