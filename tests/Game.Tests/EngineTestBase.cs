using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using Assets.Scripts.GUI.Managers;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts as a new launch: an empty scene, a fresh data folder, the clock at zero and
    /// the launch's services not yet started, on a device without GameCircle.
    /// </summary>
    public abstract class EngineTestBase : IDisposable
    {
        /// <summary>
        /// The game's plain singletons that hold what a launch has done.
        /// </summary>
        private static readonly Type[] LaunchState = { typeof(Bootstraper), typeof(PopupsAutoShowHelper) };

        protected EngineTestBase()
        {
            NewLaunch();
            AGSClient.StandInReset();
            EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// Ends the running launch: its objects go, the clock is back at zero and its services are
        /// to start again.
        /// </summary>
        protected static void NewLaunch()
        {
            EngineHost.Reset();
            foreach (Type singleton in LaunchState)
            {
                singleton.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            }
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
            EngineHost.ResourcesPath = null;
        }
    }
}
