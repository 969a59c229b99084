using System;
using UnityEngine;
using Xunit;

// The engine stand-in is one global scene, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts every test on an empty scene, with the project's static singletons forgotten.</summary>
public abstract class SceneTest : IDisposable
{
    protected SceneTest()
    {
        Host.Reset();
        Host.PrintLog = false;
        Forget(typeof(ToolsManager), "instance");
        Forget(typeof(BELVONO.Input.Player), "instance");
    }

    static void Forget(Type type, string field)
    {
        type.GetField(field, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(null, null);
    }

    /// <summary>An inactive root to build a scene under, as Unity loads one.</summary>
    protected static GameObject Root() { GameObject root = new GameObject("root"); root.SetActive(false); return root; }

    protected static GameObject Child(GameObject parent, string name, Vector3 position) { return ExampleScene.Child(parent, name, position); }

    protected static void Steps(int frames, float dt = 1f / 60f) { for (int i = 0; i < frames; i++) Host.Step(dt); }

    public void Dispose() { Host.Reset(); }
}
