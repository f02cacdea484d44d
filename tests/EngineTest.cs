using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base of every test class: each test starts on a fresh engine stand-in.
public abstract class EngineTest
{
    protected EngineTest()
    {
        EngineHost.Reset();
    }
}
