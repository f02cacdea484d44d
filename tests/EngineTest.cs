using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base of every test class: each test starts on a fresh engine stand-in, and fails if the game's
// code threw inside a message or coroutine (the stand-in logs those, as the engine does).
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        EngineHost.Reset();
    }

    public virtual void Dispose()
    {
        Assert.DoesNotContain(EngineHost.Logs, l => l.Key == LogType.Exception);
    }
}
