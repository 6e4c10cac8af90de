using System;
using UnityEngine;
using Xunit;

// The tests share the engine stand-in's static state: they run one at a time.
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
}
