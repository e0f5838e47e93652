using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in's world is static, as Unity's is, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the example's scenes into a fresh world and runs frames as the start does.</summary>
static class World
{
    public static StringWriter Log;
    public static GameObject Player => GameObject.FindGameObjectWithTag("Player");
    public static MovementController Movement => Player.GetComponent<MovementController>();

    public static void Load(string scene, int seed = 0)
    {
        Scenes.RegisterAll();
        Host.Reset(seed);
        Host.Out = Log = new StringWriter();
        Host.LoadScene(scene);
    }

    public static void Run(int frames, params string[] keys)
    {
        for (int i = 0; i < frames; i++) Host.Frame(keys);
    }

    /// <summary>Runs frames until done holds, at most the given number; returns how many ran.</summary>
    public static int RunUntil(Func<bool> done, int most)
    {
        int frames = 0;
        for (; !done() && frames < most; frames++) Run(1);
        Assert.True(done(), "still waiting after " + most + " frames");
        return frames;
    }

    public static void Send(string uiEvent) => Host.Frame(new string[0], () => Scenes.Send(new[] { uiEvent }));

    public static GameObject Find(string name) => Host.live.FirstOrDefault(g => g.name == name);

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    public static T Get<T>(object target, string field) => (T)Scenes.Field(target, field).GetValue(target);
}
