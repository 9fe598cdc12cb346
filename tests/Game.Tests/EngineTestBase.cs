using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts with an empty scene, a fresh data folder and the clock at zero.
    /// </summary>
    public abstract class EngineTestBase : IDisposable
    {
        protected EngineTestBase()
        {
            EngineHost.Reset();
            EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        }

        public void Dispose()
        {
            EngineHost.Reset();
        }
    }
}
