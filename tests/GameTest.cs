// Shared start of every test: a fresh engine and its own save folder, and small scene-building helpers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    // The game's static fields as a fresh run starts with them, put back before each test.
    static readonly List<(FieldInfo field, object value)> statics = new List<(FieldInfo, object)>();

    static GameTest()
    {
        foreach (Type t in typeof(PlayerManager).Assembly.GetTypes())
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly) statics.Add((f, f.GetValue(null)));
    }

    protected GameTest()
    {
        foreach (var s in statics) s.field.SetValue(null, s.value);
        Host.Reset(dataPath);
    }

    public void Dispose()
    {
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }

    // A level as PlayerManager runs it: a camera, the manager on ground 10 wide (top at y 0) with
    // "CMvcam1" following it, and a save with 3 lives; Fred is spawned on the first frame.
    protected static PlayerManager Level(float x = 0f, float y = 0.5f)
    {
        Prefabs.MainCamera();
        Prefabs.Ground(0f, -0.5f, 10f, 1f);
        PlayerManager manager = Prefabs.PlayerManager(x, y);
        Prefabs.VirtualCamera(manager.transform);
        Directory.CreateDirectory(Application.persistentDataPath);
        SaveManager save = manager.GetComponent<SaveManager>();
        save.NewGame();
        Host.Step();
        return manager;
    }

    protected static GameObject Hero { get { return GameObject.FindGameObjectWithTag("Player"); } }

    protected static Vector3 At(Component c) { return c.transform.position; }

    // Holds a key for the given time, then lets it go.
    protected static void Hold(KeyCode key, float seconds)
    {
        Input.PressKey(key);
        Host.RunSeconds(seconds);
        Input.ReleaseKey(key);
        Host.Step();
    }

    // A new object in the scene with the given components, placed at (x, y).
    protected static GameObject Make(string name, float x = 0f, float y = 0f, params Type[] components)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, y, 0f);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }
}
