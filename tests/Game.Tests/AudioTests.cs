using System;
using System.IO;
using System.Linq;
using System.Threading;
using Assets.Scripts.AssetLoader;
using Assets.Scripts.Game.Managers;
using Assets.Scripts.Navigation;
using Assets.Scripts.Navigation.Scenes;
using Assets.Scripts.Settings.Application;
using Assets.Scripts.Shared;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Music and sounds through AudioManager, with their clips from the sounds bundle that
    /// AssetBundleLoader loads from its stored copy; without the bundle nothing plays and assets
    /// come from Resources.
    /// </summary>
    public class AudioTests : EngineTestBase
    {
        /// <summary>
        /// The prefix of the asset paths listed in the stored sounds bundle; each asserted clip
        /// name is a file name under it without its extension, so "LQ Menu Music.wav" gives "LQ
        /// Menu Music".
        /// </summary>
        private const string SoundsPath = "Assets/AdditionalAssets/Sounds/";

        [Fact]
        public void StoredSoundsBundleGivesTheMapMusicAndTheSoundsAndBothFollowTheSettings()
        {
            StoreBundles();
            bool loaded = false;
            AssetBundleLoader.Instance.DownloadComplete += () => loaded = true;
            AssetBundleLoader.Instance.DownloadAssets();
            // The bundle's clips must be loaded before AudioManager is initialized.
            RunUntil(() => loaded);
            // With a scene reporting SceneType.Map present, the first frame after Initialize is
            // expected to start LQ Menu Music.
            new GameObject("Map").AddComponent<MapSceneStub>();
            AppSettings.Instance.Initialize();
            AppSettings.Instance.IsMusicOn = true;
            AppSettings.Instance.IsSoundsOn = true;
            AudioManager.Instance.Initialize();
            EngineHost.Frame();
            AudioSource sound = AudioManager.Instance.GetComponents<AudioSource>()[0];
            AudioSource music = AudioManager.Instance.GetComponents<AudioSource>()[1];

            Assert.True(music.isPlaying);
            Assert.Equal("LQ Menu Music", music.clip.name);

            AppSettings.Instance.IsMusicOn = false;
            EngineHost.Frame();
            Assert.False(music.isPlaying);

            // PopupOpen plays while sounds are on. With sounds off, PopupClose adds no one-shot
            // and NGUITools.soundVolume drops to 0.
            AudioManager.Instance.PlaySoundUi(UIAudioClipTypes.PopupOpen);
            AppSettings.Instance.IsSoundsOn = false;
            AudioManager.Instance.PlaySoundUi(UIAudioClipTypes.PopupClose);
            Assert.Equal(new[] { "Pop-up_open" }, sound.OneShotClips.Select(c => c.name));
            Assert.Equal(0f, NGUITools.soundVolume);

            AppSettings.Instance.IsSoundsOn = true;
            AppSettings.Instance.IsMusicOn = true;
            EngineHost.Frame();
            Assert.True(music.isPlaying);
        }

        [Fact]
        public void PopupSoundsFollowTheSoundSettingButTheSettingButtonsAlwaysSound()
        {
            AppSettings.Instance.Initialize();
            AppSettings.Instance.IsSoundsOn = true;
            AudioManager.Instance.Initialize();
            AudioSource sound = AudioManager.Instance.GetComponents<AudioSource>()[0];
            var clip = Resources.Load<AudioClip>("Sounds/UI/Button_Click");

            // PlayPopupSound returns true even with sounds off, yet only two one-shots are
            // recorded across the three true calls: the first popup sound and the setting button.
            // A null clip returns false.
            Assert.True(AudioManager.Instance.PlayPopupSound(clip));
            AppSettings.Instance.IsSoundsOn = false;
            Assert.True(AudioManager.Instance.PlayPopupSound(clip));
            Assert.True(AudioManager.Instance.PlayPopupSettingBtn(clip));
            Assert.False(AudioManager.Instance.PlayPopupSound(null));

            Assert.Equal(2, sound.OneShotClips.Count);
            Assert.Equal(0f, NGUITools.soundVolume);
            AppSettings.Instance.IsSoundsOn = true;
        }

        [Fact]
        public void WithoutBundlesNothingPlaysAndAssetsComeFromResources()
        {
            new GameObject("Map").AddComponent<MapSceneStub>();
            AppSettings.Instance.Initialize();
            AudioManager.Instance.Initialize();
            EngineHost.Frame();

            // With no sounds bundle, PlaySoundUi returns null and no source plays.
            Assert.Null(AudioManager.Instance.PlaySoundUi(UIAudioClipTypes.PopupOpen));
            Assert.All(AudioManager.Instance.GetComponents<AudioSource>(), s => Assert.False(s.isPlaying));
            // ResourceHelper finds Localization/Languages as a TextAsset and returns null for an
            // empty path.
            Assert.IsType<TextAsset>(ResourceHelper.Load("Localization/Languages"));
            Assert.Null(ResourceHelper.Load(string.Empty));
        }

        /// <summary>
        /// The four bundles as their stored copies of the wanted versions, the sounds bundle
        /// holding the menu music and two interface sounds.
        /// </summary>
        private static void StoreBundles()
        {
            string folder = Path.Combine(Application.persistentDataPath, "AssetBundles");
            Directory.CreateDirectory(folder);
            // Each stored bundle is a text file with one asset path per line.
            File.WriteAllText(Path.Combine(folder, "SoundsAssetBundle.unity3d"),
                SoundsPath + "Menu/LQ Menu Music.wav\n" + SoundsPath + "UI/Pop-up_open.wav\n" + SoundsPath + "UI/Pop-up_close.wav\n");
            // A bundle's version goes to PlayerPrefs under its file name followed by VersionKey: 2
            // for the sounds bundle, and 2, 3 and 3 for the other three.
            PlayerPrefs.SetInt("SoundsAssetBundle.unity3dVersionKey", 2);
            foreach (var bundle in new[] { Tuple.Create("GameObjectsAssetBundle.unity3d", 2), Tuple.Create("BackgroundsAssetBundle.unity3d", 3), Tuple.Create("AtlasesAssetBundle.unity3d", 3) })
            {
                File.WriteAllText(Path.Combine(folder, bundle.Item1), "Assets/AdditionalAssets/" + bundle.Item1 + ".txt\n");
                PlayerPrefs.SetInt(bundle.Item1 + "VersionKey", bundle.Item2);
            }
        }

        /// <summary>
        /// Steps the engine one frame at a time with a 2 ms sleep between frames. It gives up after
        /// 20 seconds without failing itself, so a loader that never finishes shows up as a failed
        /// assertion after it.
        /// </summary>
        private static void RunUntil(Func<bool> done)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (!done() && watch.Elapsed < TimeSpan.FromSeconds(20))
            {
                EngineHost.Frame();
                Thread.Sleep(2);
            }
        }

        /// <summary>
        /// A bare scene that reports SceneType.Map and does nothing when navigated to; the tests
        /// expect that to make AudioManager start the map music.
        /// </summary>
        private class MapSceneStub : BaseScene
        {
            public override SceneType SceneType { get { return SceneType.Map; } }

            public override void OnNavigatedTo(NavigationArgs args)
            {
            }
        }
    }
}
