/*
 * The host's part of building scenes, shared by the example and the tests: the objects the game's
 * scenes and prefabs would hold, made from the real classes, with blank sprites and silent clips
 * by name. It holds no game logic.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;

public static class Prefabs
{
    public static Sprite Sprite(string name) { return UnityEngine.Sprite.Create(name); }

    public static AudioClip Clip(string name, float length = 0.5f) { return AudioClip.Create(name, length); }

    // A solid box on the Ground layer.
    public static GameObject Ground(float x, float y, float width, float height, string tag = "Ground")
    {
        GameObject go = new GameObject(tag);
        go.tag = tag;
        go.layer = LayerMask.NameToLayer("Ground");
        go.transform.position = new Vector3(x, y);
        go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return go;
    }

    // A trigger box with the given tag (stars, jumpers, water, slopes, ...).
    public static GameObject Trigger(string tag, float x, float y, float width = 1f, float height = 1f)
    {
        GameObject go = new GameObject(tag);
        go.tag = tag;
        go.transform.position = new Vector3(x, y);
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = true;
        return go;
    }

    public static GameObject MainCamera(float x = 0f, float y = 0f)
    {
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(x, y, -10f);
        cam.AddComponent<Camera>();
        cam.AddComponent<CinemachineBrain>();
        cam.AddComponent<AudioListener>();
        return cam;
    }

    // The level's virtual camera "CMvcam1", following the given target (the PlayerManager).
    public static CinemachineVirtualCamera VirtualCamera(Transform follow)
    {
        CinemachineVirtualCamera vcam = new GameObject("CMvcam1").AddComponent<CinemachineVirtualCamera>();
        vcam.Follow = follow;
        return vcam;
    }

    // The parts both heroes share: body collider, controller against Ground, sprite, animator, sound.
    static GameObject Hero(string name, string sprite)
    {
        GameObject hero = new GameObject(name);
        hero.tag = "Player";
        hero.layer = LayerMask.NameToLayer("Player");
        hero.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.9f);
        hero.AddComponent<Controller2D>().collisionMask = LayerMask.GetMask("Ground");
        hero.AddComponent<SpriteRenderer>().sprite = Sprite(sprite);
        hero.AddComponent<Animator>();
        hero.AddComponent<AudioSource>().playOnAwake = false;
        return hero;
    }

    public static GameObject Fred()
    {
        GameObject fred = Hero("Fred", "FredIdle");
        GameObject hitBox = new GameObject("HitBox");
        hitBox.tag = "Hit";
        BoxCollider2D box = hitBox.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(0.5f, 0.5f);
        hitBox.transform.SetParent(fred.transform);
        hitBox.transform.localPosition = new Vector3(0.4f, 0f);
        Fred script = fred.AddComponent<Fred>();
        script.damagedClip = Clip("FredDamaged");
        script.hitClip = Clip("FredHit");
        return Host.Prefab(fred);
    }

    public static GameObject Barney()
    {
        GameObject barney = Hero("Barney", "BarneyIdle");
        Barney script = barney.AddComponent<Barney>();
        script.damagedClip = Clip("BarneyDamaged");
        script.hitClip = Clip("BarneyShot");
        script.projectile = BarneyRock();
        return Host.Prefab(barney);
    }

    public static GameObject BarneyRock()
    {
        GameObject rock = new GameObject("BarneyRock");
        rock.tag = "Projectile";
        rock.AddComponent<CircleCollider2D>().radius = 0.1f;
        rock.GetComponent<CircleCollider2D>().isTrigger = true;
        rock.AddComponent<Rigidbody2D>().gravityScale = 0f;
        rock.AddComponent<SpriteRenderer>().sprite = Sprite("Rock");
        rock.AddComponent<BarneyRock>();
        return Host.Prefab(rock);
    }

    // The hero manager of a level, with its save and the fade screen it shows before a reload.
    public static PlayerManager PlayerManager(float x, float y)
    {
        GameObject pm = new GameObject("PlayerManager");
        pm.transform.position = new Vector3(x, y);
        pm.AddComponent<SaveManager>();
        pm.AddComponent<AudioSource>().playOnAwake = false;
        PlayerManager manager = pm.AddComponent<PlayerManager>();
        Set(manager, "fredPrefab", Fred());
        Set(manager, "barneyPrefab", Barney());
        manager.swapClip = Clip("Swap");
        manager.fadeScreen = new GameObject("FadeScreen");
        manager.fadeScreen.SetActive(false);
        return manager;
    }

    // The world map: its manager, a sign for each of levels 1 to 9 (named by its number), the map
    // character with its fade screen and a leg of waypoints for each saved level from 2 to 10 (a leg
    // starts where the one before ends), and the talk that opens at the end of level 8's leg.
    public static MapCharacter Map()
    {
        new GameObject("MapManager").AddComponent<MapManager>();
        for (int i = 1; i <= 9; i++)
        {
            GameObject sign = new GameObject(i.ToString());
            sign.AddComponent<SpriteRenderer>().sprite = Sprite("Sign");
            sign.AddComponent<MapSigns>();
        }
        GameObject go = new GameObject("MapCharacter");
        go.AddComponent<SpriteRenderer>().sprite = Sprite("MapFred");
        go.AddComponent<Animator>();
        MapCharacter walker = go.AddComponent<MapCharacter>();
        walker.addDelay = true;
        walker.screenFade = new GameObject("ScreenFade");
        walker.target1to2 = Points(0f, 0f, 0f, 1f, -1f, 1f, -1f, 2f);
        walker.target2to3 = Points(-2f, 2f, -2f, 3f);
        walker.target3to4 = Points(-2f, 4f, -3f, 4f);
        walker.target4to5 = new[] { walker.target3to4[1], Points(-4f, 4f)[0] };
        walker.target5to6 = Points(-5f, 4f, -5f, 3f);
        walker.target6to7 = Points(-5f, 2f);
        walker.target7to8 = Points(-5f, 1f);
        walker.target8to9 = Points(-7f, 0f, -7f, 1f);
        walker.target9to10 = Points(-7f, 2f);

        Dialogue4 talk = new GameObject("Dialogue4").AddComponent<Dialogue4>();
        talk.dialogueBox = new GameObject("DialogueBox");
        talk.textField = new GameObject("Text").AddComponent<Text>();
        talk.textField.transform.SetParent(talk.dialogueBox.transform);
        talk.icon = new GameObject("Icon");
        talk.icon.AddComponent<Animator>();
        talk.icon.transform.SetParent(talk.dialogueBox.transform);
        talk.screenFade = walker.screenFade;
        talk.source = talk.gameObject.AddComponent<AudioSource>();
        talk.source.playOnAwake = false;
        talk.clip = Clip("Type", 0.05f);
        return walker;
    }

    // Waypoints at the given x, y pairs.
    static GameObject[] Points(params float[] xy)
    {
        GameObject[] points = new GameObject[xy.Length / 2];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = new GameObject("Waypoint");
            points[i].transform.position = new Vector3(xy[2 * i], xy[2 * i + 1]);
        }
        return points;
    }

    // A UI object placed by a RectTransform under parent (none for a canvas), with the given components.
    public static GameObject Ui(string name, GameObject parent, params System.Type[] components)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>();
        if (parent != null) go.transform.SetParent(parent.transform);
        foreach (System.Type t in components) go.AddComponent(t);
        return go;
    }

    static GameObject UiButton(string name, GameObject parent)
    {
        GameObject go = Ui(name, parent, typeof(Image), typeof(Button));
        go.GetComponent<Image>().sprite = Sprite(name);
        return go;
    }

    // The title screen: Entry with its save, the header, "tap to start", the Continue, New Game,
    // Settings and Exit buttons, the new game warning, the fade screen and the sound button.
    public static Entry TitleScreen()
    {
        MainCamera();
        GameObject go = new GameObject("Entry");
        go.AddComponent<SaveManager>();
        Entry entry = go.AddComponent<Entry>();
        GameObject canvas = Ui("Canvas", null);
        entry.header = Ui("Header", canvas, typeof(Image), typeof(Animator));
        entry.tapToStart = UiButton("TapToStart", canvas);
        Ui("TapText", entry.tapToStart, typeof(Text), typeof(Animator));
        string[] names = { "Continue", "NewGame", "Settings", "Exit" };
        entry.mainButtons = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            entry.mainButtons[i] = UiButton(names[i], canvas);
            entry.mainButtons[i].AddComponent<Animator>();
        }
        entry.newGameWarning = Ui("NewGameWarning", canvas, typeof(Image));
        UiButton("Yes", entry.newGameWarning);
        UiButton("No", entry.newGameWarning);
        entry.fadeScreen = Ui("FadeScreen", canvas, typeof(Image));
        SoundButton sound = UiButton("SoundButton", canvas).AddComponent<SoundButton>();
        sound.soundOnSprite = Sprite("SoundOn");
        sound.soundOffSprite = Sprite("SoundOff");
        sound.soundOnPressed = Sprite("SoundOnPressed");
        sound.soundOffPressed = Sprite("SoundOffPressed");
        return entry;
    }

    // The control settings screen: the six game buttons to drag (ButtonPositions), the opacity
    // slider with its text, the saved text and the unsaved-changes warning (ButtonPrefs).
    public static ButtonPrefs ControlSettings()
    {
        MainCamera();
        GameObject canvas = Ui("Canvas", null);
        ButtonPrefs prefs = canvas.AddComponent<ButtonPrefs>();
        ButtonPositions positions = canvas.AddComponent<ButtonPositions>();
        string[] names = { "LeftDir", "RightDir", "UpDir", "Swap", "Jump", "Hit" };
        GameObject[] b = new GameObject[names.Length];
        prefs.buttons = new Image[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            b[i] = UiButton(names[i], canvas);
            prefs.buttons[i] = b[i].GetComponent<Image>();
        }
        positions.leftDir = b[0]; positions.rightDir = b[1]; positions.upDir = b[2];
        positions.swap = b[3]; positions.jump = b[4]; positions.hit = b[5];
        prefs.leftDir = (RectTransform)b[0].transform; prefs.rightDir = (RectTransform)b[1].transform;
        prefs.upDir = (RectTransform)b[2].transform; prefs.swap = (RectTransform)b[3].transform;
        prefs.jump = (RectTransform)b[4].transform; prefs.hit = (RectTransform)b[5].transform;
        prefs.slider = Ui("Slider", canvas, typeof(Slider)).GetComponent<Slider>();
        prefs.sliderText = Ui("SliderText", canvas, typeof(Text)).GetComponent<Text>();
        prefs.savedText = Ui("SavedText", canvas, typeof(Text));
        prefs.warning = Ui("Warning", canvas, typeof(Image));
        prefs.yes = UiButton("Yes", prefs.warning);
        prefs.no = UiButton("No", prefs.warning);
        return prefs;
    }

    // A level's HUD: ControllerManager with the main buttons (left, right, jump, hit, swap), the
    // climb (up) button and their panel, the lives and stars texts, five heart icons, the hero's
    // header, and the pause button with its pause screen (Resume, Main Menu) and warning.
    public static ControllerManager Hud()
    {
        GameObject canvas = Ui("HUD", null);
        canvas.AddComponent<AudioSource>().playOnAwake = false;
        ControllerManager hud = canvas.AddComponent<ControllerManager>();
        hud.lifeUpClip = Clip("LifeUp");
        hud.panel = Ui("Panel", canvas, typeof(Image));
        hud.mainButtons = new GameObject[5];
        string[] names = { "LeftButton", "RightButton", "JumpButton", "HitButton", "SwapButton" };
        for (int i = 0; i < names.Length; i++) hud.mainButtons[i] = UiButton(names[i], canvas);
        hud.climbButton = UiButton("UpButton", canvas);
        DirectionButton dir = canvas.AddComponent<DirectionButton>();
        dir.buttons = new[] { hud.mainButtons[0].GetComponent<Image>(), hud.mainButtons[1].GetComponent<Image>() };
        dir.dirLeftNormal = Sprite("LeftButton");
        dir.dirLeftPressed = Sprite("LeftButtonPressed");
        dir.dirRightNormal = Sprite("RightButton");
        dir.dirRightPressed = Sprite("RightButtonPressed");
        hud.mainButtons[2].AddComponent<AudioSource>().playOnAwake = false;
        JumpButton jump = hud.mainButtons[2].AddComponent<JumpButton>();
        jump.jumpClip = Clip("Jump");
        jump.jumpHighClip = Clip("JumpHigh");
        HitButton hit = hud.mainButtons[3].AddComponent<HitButton>();
        SwapButton swap = hud.mainButtons[4].AddComponent<SwapButton>();
        jump.normal = hit.normal = swap.normal = Sprite("Button");
        jump.pressed = hit.pressed = swap.pressed = Sprite("ButtonPressed");
        hud.lifeText = Ui("Lives", canvas, typeof(Text)).GetComponent<Text>();
        hud.starText = Ui("Stars", canvas, typeof(Text)).GetComponent<Text>();
        for (int i = 1; i <= 5; i++) Ui(i.ToString(), canvas, typeof(Image), typeof(HeartIcon));
        PlayerHeader header = Ui("PlayerHeader", canvas, typeof(Image)).AddComponent<PlayerHeader>();
        header.fred = Sprite("FredHeader");
        header.barney = Sprite("BarneyHeader");
        header.bird = Sprite("BirdHeader");
        PausePlay pause = UiButton("PauseButton", canvas).AddComponent<PausePlay>();
        GameObject pauseScreen = Ui("PauseScreen", canvas, typeof(Image));
        Set(pause, "pauseScreen", pauseScreen);
        pause.pauseButtons = new[] { UiButton("Resume", pauseScreen).GetComponent<Button>(), UiButton("MainMenu", pauseScreen).GetComponent<Button>() };
        pause.warning = Ui("MainMenuWarning", canvas, typeof(Image));
        UiButton("Yes", pause.warning);
        UiButton("No", pause.warning);
        return hud;
    }

    // The flash an enemy shows where a club or rock hits it.
    public static GameObject HitEffect()
    {
        GameObject effect = new GameObject("HitEffect");
        effect.AddComponent<SpriteRenderer>().sprite = Sprite("HitEffect");
        return Host.Prefab(effect);
    }

    // An enemy of the given kind, tagged "Enemy", 0.5 wide, with sprite, animator and sound, and the
    // EnemyController its kind requires (seeing the hero 3 away, speed 1, hit effect, death clip).
    // A solid one (a kind that falls and lands) holds the box that hurts the hero as child 0; else
    // its own box is that trigger.
    public static GameObject Enemy(System.Type kind, float x, float y, bool solid = false)
    {
        GameObject enemy = new GameObject(kind.Name);
        enemy.tag = "Enemy";
        enemy.transform.position = new Vector3(x, y);
        BoxCollider2D box = enemy.AddComponent<BoxCollider2D>();
        box.size = new Vector2(0.5f, 0.5f);
        box.isTrigger = !solid;
        if (solid) Trigger("Enemy", x, y, 0.5f, 0.5f).transform.SetParent(enemy.transform);
        enemy.AddComponent<SpriteRenderer>().sprite = Sprite(kind.Name);
        enemy.AddComponent<Animator>();
        enemy.AddComponent<AudioSource>().playOnAwake = false;
        enemy.AddComponent(kind);
        EnemyController controller = enemy.GetComponent<EnemyController>();
        if (controller != null)
        {
            controller.playerRadius = 3f;
            controller.speed = 1f;
            controller.hitEffect = HitEffect();
            controller.deathClip = Clip("EnemyDeath");
        }
        return enemy;
    }

    // Fred's club swing as his animator plays it: Z, the FredHit state (hit box on), then the
    // FredHit_2 frame that ends it.
    public static void Swing(GameObject fred)
    {
        Input.PressKey(KeyCode.Z);
        Host.Step();
        Input.ReleaseKey(KeyCode.Z);
        fred.GetComponent<Animator>().Play("FredHit");
        Host.Step(2);
        fred.GetComponent<Animator>().Play("FredIdle");
        fred.GetComponent<SpriteRenderer>().sprite = Sprite("FredHit_2");
        Host.Step(9);
    }

    // Sets a serialized private field, as the engine's scene loader does.
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
            .SetValue(target, value);
    }
}
