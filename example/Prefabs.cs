/*
 * The host's part of building scenes, shared by the example and the tests: the objects the game's
 * scenes and prefabs would hold, made from the real classes, with blank sprites and silent clips
 * by name. It holds no game logic.
 */
using Cinemachine;
using UnityEngine;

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

    // Sets a serialized private field, as the engine's scene loader does.
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
            .SetValue(target, value);
    }
}
