using System;
using System.IO;
using System.Linq;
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

        /// <summary>
        /// An NGUI click on the active button of that name under the root, then a frame.
        /// </summary>
        protected static void Click(Component root, string buttonName)
        {
            root.GetComponentsInChildren<UIButton>().Single(b => b.name == buttonName)
                .SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            EngineHost.Frame();
        }

        public void Dispose()
        {
            EngineHost.Reset();
        }
    }
}
