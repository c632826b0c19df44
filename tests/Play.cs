using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A switch that a test turns on and off, as a lever in a scene would.
/// </summary>
public class Lever : Trigger
{
    public void Set(bool value)
    {
        Value = value;
    }
}

/// <summary>
/// Plays the host's part for the tests: a fresh start, a scene of the example or one built the
/// same way, and the mouse.
/// </summary>
static class Play
{
    public static void Load(string scene, int frames = 1)
    {
        Host.Reset();
        SetStatic(typeof(BGMObject), "isPlaying", false);
        SetStatic(typeof(ConveyorBelt), "activeConveyorBelts", 0);
        SetStatic(typeof(ConveyorBelt), "conveyorBeltSoundIsPlaying", false);
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Host.Frames(frames);
    }

    /// <summary>
    /// The scripts' static fields as a new start of the program has them.
    /// </summary>
    static void SetStatic(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
    }

    public static void Build(Action builder)
    {
        Host.Scene("Test", builder);
        Load("Test");
    }

    public static T Make<T>(string name, float x = 0, float y = 0) where T : Component
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, y, 0);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// What the scripts and the stand-in write while the action runs.
    /// </summary>
    public static string Log(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public static GameObject Find(string name) { return Commands.Find(name); }

    public static T Get<T>(string name) { return Find(name).GetComponent<T>(); }

    public static void Mouse(float x, float y) { Input.mousePosition = new Vector3(400 + 100 * x, 300 + 100 * y, 0); }

    public static void Wait(float seconds) { Host.Frames((int)Math.Round(seconds / Time.deltaTime)); }

    /// <summary>
    /// Two objects start or stop touching; the next frame's physics step tells them.
    /// </summary>
    public static void Touch(GameObject a, GameObject b)
    {
        Host.Touch(a, b);
        Host.Frame();
    }

    public static void Part(GameObject a, GameObject b)
    {
        Host.Part(a, b);
        Host.Frame();
    }

    /// <summary>
    /// The key card enters its reader.
    /// </summary>
    public static void KeyCard(string reader) { Touch(Find("Key Card"), Find(reader)); }

    public static void Click(float x, float y)
    {
        Mouse(x, y);
        Host.Press(KeyCode.Mouse0);
        Host.Frame();
        Host.Release(KeyCode.Mouse0);
    }

    /// <summary>
    /// Hands a reactor a lever instead of its trigger, as the scene would with another provider.
    /// </summary>
    public static Lever Rewire(Triggerable reactor, bool value)
    {
        var lever = Make<Lever>("Lever");
        lever.Set(value);
        reactor.Trigger = new ITriggerContainer { Result = lever };
        reactor.enabled = false;
        reactor.enabled = true;
        return lever;
    }
}
