/*
 * Checks that a MapSingleton subclass creates its Instance once on the Map scene. After the Game
 * scene loads and a frame runs, the same single object remains.
 */
using Assets.Scripts.Map.Class;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MapSingletonTests : EngineTestBase
    {
        private class Probe : MapSingleton<Probe>
        {
        }

        [Fact]
        public void InstanceIsCreatedOnceAndSurvivesSceneLoad()
        {
            EngineHost.LoadScene("Map");
            Probe first = Probe.Instance;
            EngineHost.LoadScene("Game");
            EngineHost.Frame();

            Assert.Same(first, Probe.Instance);
            Assert.Single(Object.FindObjectsOfType<Probe>());
        }
    }
}
