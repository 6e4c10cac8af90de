using System;
using UnityEngine;
using Xunit;

// The tests share the engine's static state: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Base of every test: a fresh engine, with its own persistent data folder.</summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        Engine.Reset();
    }

    public void Dispose()
    {
        Engine.Reset();
    }

    /// <summary>A UI button on the GUI layer, as the menus have them.</summary>
    protected static GameObject Button(string name)
    {
        GameObject go = new GameObject(name);
        go.layer = LayerMask.NameToLayer("GUI");
        go.AddComponent<BoxCollider>();
        go.AddComponent<UIButton>();
        return go;
    }

    /// <summary>The UI camera that clicks reach the buttons through.</summary>
    protected static void UICameraObject()
    {
        GameObject cam = new GameObject("UI Root Camera");
        cam.layer = LayerMask.NameToLayer("GUI");
        cam.AddComponent<Camera>();
        cam.AddComponent<UICamera>();
    }
}
