using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does and drives it; each test fails on a script error.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> Log = new List<string>();

    /// <summary>
    /// On a fresh settings file; with play, from the welcome screen through the menu into Gameplay.
    /// </summary>
    protected void Boot(bool play = true)
    {
        PlayerPrefs.path = Path.GetTempFileName();
        Scenes.Boot(() => Engine.TextChanged += t => Log.Add(t.name + ": " + t.text));
        // A new run of the program starts with no camera shake left over.
        typeof(CameraShaker).GetField("Trauma", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0f);
        UnityEngine.Random.InitState(7);
        if (play)
        {
            Frames(2);
            Frames(1, "Space");
            Frames(2);
            Frames(1, "E");
            Frames(2);
        }
    }

    /// <summary>
    /// Stops the waves, so that only the test's own rocks are on the field.
    /// </summary>
    protected static void Calm()
    {
        GameControl.Instance.StopCoroutine("SpawnWave");
        Set(GameControl.Instance, "SpawnTriggered", true);
        Set(GameControl.Instance, "SecondsWave", 9999);
    }

    protected static void Frames(int count, params string[] inputs) => Program.Run(count, inputs);

    /// <summary>
    /// Puts the mouse over a world point and clicks there.
    /// </summary>
    protected static void Click(float x, float y)
    {
        Mouse(x, y);
        Frames(1, "Mouse0");
        Frames(1);
    }

    protected static void Mouse(float x, float y)
    {
        Vector3 camera = Camera.main.transform.position;
        Input.mousePosition = new Vector3((x - camera.x) * 100 + 800, (y - camera.y) * 100 + 450, 0);
    }

    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static string Text(string name) => Find(name).GetComponent<TextMesh>().text;
    protected static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;

    protected static void AssertBackInTheMenu()
    {
        Assert.True(Loaded("MainMenu"));
        Assert.False(Loaded("Gameplay"));
    }
    protected static Player Player => GameControl.Player;
    protected static Transform Pool(string name) => GameControl.Instance.transform.Find(name);
    protected static string[] Names(string pool) =>
        Enumerable.Range(0, Pool(pool).childCount).Select(i => Pool(pool).GetChild(i).name).ToArray();
    protected static string[] Hearts => HealthUI.Instance.Containers.Select(h => h.GetComponent<SpriteRenderer>().sprite.name).ToArray();
    protected static Color[] AxeIcons => AxeUI.Instance.Axes.Select(a => a.GetComponent<SpriteRenderer>().color).ToArray();

    protected static Rock Spawn(Rock prefab, float x, float y)
    {
        GameControl.Instance.CreateEnemy(prefab, new Vector3(x, y, 0));
        Transform rocks = Pool("RockPool");
        return rocks.GetChild(rocks.childCount - 1).GetComponent<Rock>();
    }

    protected static T Get<T>(object target, string name) => (T)Member(target.GetType(), name).GetValue(target);
    protected static void Set(object target, string name, object value) => Member(target.GetType(), name).SetValue(target, value);

    static FieldInfo Member(Type type, string name) =>
        type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
        ?? Member(type.BaseType, name);

    public void Dispose() => Assert.Empty(Engine.Errors);
}
