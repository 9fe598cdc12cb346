using Assets.Scripts.AssetLoader;
using Assets.Scripts.Shared;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The sounds come from the sounds asset bundle; with no bundle loaded, AssetBundleLoader finds
    /// no clip and ResourceHelper falls back to Resources.
    /// </summary>
    public class AudioTests : EngineTestBase
    {
        [Fact]
        public void WithoutBundlesNoClipIsFoundAndAssetsComeFromResources()
        {
            Assert.Null(AssetBundleLoader.Instance.LoadFromBundle<AudioClip>("Assets/AdditionalAssets/Sounds/Menu/LQ Menu Music.wav"));
            Assert.IsType<TextAsset>(ResourceHelper.Load("Localization/Languages"));
            Assert.Null(ResourceHelper.Load(string.Empty));
        }
    }
}
