/*
 * A bar with a slider and a child label is set to a maximum of 5, then dropped to 2 and sampled at
 * two times.
 */
using Assets.Scripts.Game.UI.HudElements;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The player loop (Awake, coroutines, WaitForSeconds) through the HUD's energy bar.
    /// </summary>
    public class EnergyBarTests : EngineTestBase
    {
        [Fact]
        public void DropShowsLabelAfterDelayAndStepsBarDownEachTenthOfASecond()
        {
            var bar = new GameObject("EnergyBar");
            var slider = bar.AddComponent<UISlider>();
            var label = new GameObject("Label").AddComponent<UILabel>();
            label.transform.parent = bar.transform;
            var energyBar = bar.AddComponent<EnergyBar>();
            energyBar.Init(5);
            energyBar.UpdateView(5);
            EngineHost.Frame();
            Assert.Equal("5/5", label.text);

            energyBar.UpdateView(2);
            EngineHost.Run(0.15f);
            Assert.Equal("5/5", label.text);
            // After 0.15 s one 0.1 s step has passed: 4/5 = 0.8, while the label still waits.
            Assert.Equal(0.8f, slider.value, 3);

            EngineHost.Run(0.5f);
            Assert.Equal("2/5", label.text);
            // By 0.65 s the bar reaches 2/5 = 0.4.
            Assert.Equal(0.4f, slider.value, 3);
        }
    }
}
