// The shared test helper: resets the engine stand-in and the game's statics, and builds the
// objects that a scene's scripts look up, for each test to add only what its scripts need.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Stage
{
    /// <summary>A fresh engine, fresh game statics and a new persistent folder; the given scene is active.</summary>
    public static void Reset(string scene)
    {
        Host.Reset(scene);
        Host.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        UnityEngine.Random.InitState(7);
        SetStatic(typeof(UILanguage), "languageCanvasExists", false);
        SetStatic(typeof(Tutorial), "tutorialExists", false);
        GameSettings.initialized = false;
        GameSettings.ds = null;
        GameSettings.manualScript = null;
        GameSettings.tutorialScript = null;
        ObjectPooler.current = null;
    }

    static void SetStatic(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
    }

    /// <summary>Resets into the given scene with the first scene's Language Canvas and a Canvas, and initializes GameSettings.</summary>
    public static GameObject Start(string scene)
    {
        Reset(scene);
        GameObject lang = FirstScene.Build();
        GameSettings.InitializeVariables();
        return lang;
    }

    /// <summary>Every later scene gets its "Canvas" and whatever build adds.</summary>
    public static void OnLoad(Action<string> build)
    {
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            new GameObject("Canvas").AddComponent<Canvas>();
            build(scene.name);
        };
    }

    public static GameObject Child(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    public static Text Text(string name, GameObject parent) { return Child(name, parent).AddComponent<Text>(); }

    public static GameObject Canvas { get { return GameObject.Find("Canvas"); } }

    public static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    /// <summary>Runs the action and fails if it has not ended within ten seconds: a loop that never ends.</summary>
    public static void Ends(Action action)
    {
        Assert.True(System.Threading.Tasks.Task.Run(action).Wait(10000), "did not end");
    }

    /// <summary>A tap at a screen point: a touch that begins in one frame and ends in the next.</summary>
    public static void Tap(Vector2 position)
    {
        Host.Touch(new Touch { fingerId = 0, position = position, phase = TouchPhase.Began });
        Host.Step();
        Host.Touch(new Touch { fingerId = 0, position = position, phase = TouchPhase.Ended });
        Host.Step();
    }
}
