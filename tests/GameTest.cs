using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ElmeLor.Doggone;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program anew on the example's scenes, with PlayerPrefs of its own, and reads the log.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> Logs = new List<string>();
    private readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
    private readonly string updatePath = Scenes.UpdatePath;

    protected GameTest()
    {
        PlayerPrefs.path = prefs;
        Application.logMessageReceived += OnLog;
        Scenes.Register();
        Engine.Step = 0.02f;
        UnityEngine.Random.InitState(1);
        Engine.Start(0);
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Scenes.UpdatePath = updatePath;
        File.Delete(prefs);
    }

    private void OnLog(string message, string stackTrace, LogType type) => Logs.Add(message);

    protected static T One<T>() where T : Object => Object.FindObjectsOfType<T>()[0];
    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static ButtonSetting Button(GameObject panel, Enums.DataTypes type) =>
        panel.GetComponentsInChildren<ButtonSetting>().First(b => b.DataType == type);

    protected static void ToYard()
    {
        One<StartUI>().StartGame();
        Engine.Frame();
        Engine.Frame();
    }

    // The yard
    protected static DogCycle Dog => One<DogCycle>();
    protected static Animator DogAnimator => Dog.GetComponent<Animator>();
    protected static GameObject Bone => Find("Bone");
    protected static Transform Hand => Find("RightHandAlias").transform;
    protected static Rigidbody AttachPoint => Find("ToyAttachPoint").GetComponent<Rigidbody>();

    protected static void Throw(GameObject toy, float z = 6)
    {
        toy.transform.position = new Vector3(0, 0.05f, z);
        Dog.BeginChase(toy);
    }

    /// <summary>Runs until the dog is back: idle, or wanting to tug.</summary>
    protected static bool Returned() => Engine.RunUntil(() => DogAnimator.GetBool("Idle") || DogAnimator.GetBool("Playing"), 20);

    /// <summary>A fetch whose Random.value at the return is 0.25 (seed 1: the dog lets go) or 0.77 (seed 2: tug, for a Bone or Stick).</summary>
    protected static void Fetch(GameObject toy, int seed)
    {
        Throw(toy);
        Assert.True(Engine.RunUntil(() => DogAnimator.state == "BeagleIdleToConsume", 10));
        UnityEngine.Random.InitState(seed);
        Assert.True(Returned());
    }

    protected static void FetchToTug()
    {
        Fetch(Bone, 2);
        Assert.True(DogAnimator.GetBool("Playing"));
    }
}
