/*
 * Plays game audio through two AudioSources that Initialize adds to this object: one for one-shot
 * effects and one for looping background music. Effect requests are mapped by object type, UI clip
 * type or track position to relative clip paths, which PlaySound and GetSound load on first use
 * and keep in _soundsStorage until Unload. Background music is chosen by ChooseBackClip from the
 * current scene and, in game levels, from the level's location, and Update restarts it whenever it
 * stops while music is on. The two on/off flags follow AppSettings through its change events, and
 * PauseBackgroundMusic can hold the music back through a separate flag that Unload clears.
 * Initialize must run before effects are played or music is toggled, since the AudioSources only
 * exist after it.
 */
using System;
using Assets.Scripts.Navigation.Scenes;
using Assets.Scripts.Server.DailyEvent;
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.AssetLoader;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Game.GameplayWorkers;
using Assets.Scripts.Navigation;
using Assets.Scripts.Settings.Application;
using Assets.Scripts.Shared;
using Assets.Scripts.Sound;

namespace Assets.Scripts.Game.Managers
{
    /// <summary>
    /// Audio manager provides most basic functions to work with audio files like play, mute, stop before some events.
    /// Contains audio clips for music (as one sample), sound (as one sample)
    /// </summary>
    public class AudioManager : UnitySingleton<AudioManager>
    {
        /// <summary>
        /// AudioSource provides functions like Play(), PlayOneShot() etc 
        /// for AudioClip from field AudioClip in that specific gameobject
        /// </summary>
        private AudioSource _soundAudioSource;
        /// <summary>
        /// Holds the background clip; PlayBackClip assigns its clip, so MusicClipLength reports the
        /// current track.
        /// </summary>
        private AudioSource _musicAudioSource;
        
        /// <summary>
        /// Fields and properties to manage app settings value like IsSoundOn, IsMusicOn etc.
        /// </summary>
        private bool _isMusicOn;
        private bool _isSoundOn;
        
        /// <summary>
        /// Menu music loaded once in InitAudioClips straight from the asset bundle, not through
        /// _soundsStorage, so Unload does not release it; ChooseBackClip uses it for the Map scene.
        /// </summary>
        private AudioClip SoundMenu;

        public AudioManager()
        {
        }

        /// <summary>
        /// Cache from relative path (below the Sounds folder) to loaded clip, shared by PlaySound
        /// and GetSound; a failed load is stored too, so the same path is not loaded again.
        /// </summary>
        private Dictionary<string, AudioClip> _soundsStorage = new Dictionary<string, AudioClip>();
        
        public float SoundClipLength
        {
            get
            {
                // Returns 0 when no clip is assigned; PlayOneShot does not set the clip property.
                if(_soundAudioSource.clip != null)
                    return _soundAudioSource.clip.length;
                
                return 0;
            }
        }

        public float MusicClipLength
        {
            get
            {
                if (_musicAudioSource.clip != null)
                    return _musicAudioSource.clip.length;

                return 0;
            }
        }

        /// <summary>
        /// Sets or gets music on or off
        /// </summary>
        public bool IsMusicOn
        {
            get { return _isMusicOn; }
            set
            {
                // Assigning the current value does nothing, so repeated settings events do not
                // restart or stop the track.
                if (_isMusicOn == value)
                    return;
                
                _isMusicOn = value;
                
                if (_isMusicOn == true)
                {
                    // Turning music on picks the clip for the current scene; PlayBackClip still
                    // skips it if music is paused or already playing.
                    ChooseBackClip();
                }
                else
                    _musicAudioSource.Stop();
            }
        }
            
        /// <summary>
        /// Sets or gets sounds on or off
        /// </summary>
        public bool IsSoundOn
        {
            get { return _isSoundOn; }
            set
            {
                if (_isSoundOn == value)
                    return;
                
                _isSoundOn = value;
                
                // Mutes through the NGUI global sound volume rather than through the AudioSources;
                // PlaySound also checks this flag itself.
                if (_isSoundOn == true)
                    NGUITools.soundVolume = 1;
                else
                    NGUITools.soundVolume = 0;
            }
        }

        /// <summary>
        /// Initialize properties in StartUp state,
        /// instantiate and set up audio clips.
        /// </summary>
        public void Initialize()
        {
            // Both sources must exist before the setters below run, because setting IsMusicOn to
            // true reaches PlayBackClip and _musicAudioSource.
            _soundAudioSource = gameObject.AddComponent<AudioSource>();
            _musicAudioSource = gameObject.AddComponent<AudioSource>();
            
            InitAudioClips();
            // The setters run their side effects here: the fields start false, so a true setting
            // applies the NGUI volume or starts music right away.
            IsSoundOn = AppSettings.Instance.IsSoundsOn;
            IsMusicOn = AppSettings.Instance.IsMusicOn;
            
            _soundsStorage = new Dictionary<string, AudioClip>();
            
            // From here on settings changes reach the two handlers below.
            InitEventsSubscriptions();
        }

        private void InitAudioClips()
        {
            SoundMenu = AssetBundleLoader.Instance.LoadFromBundle<AudioClip>("Assets/AdditionalAssets/Sounds/Menu/LQ Menu Music.wav");
        }

        private void InitEventsSubscriptions()
        {
            AppSettings.Instance.SoundsChanged += SoundOnChange;
            AppSettings.Instance.MusicChanged += MusicOnChange;
        }

        public void StopPlayingSound()
        {
            _soundAudioSource.Stop();
        }

        public void PlaySoundDamage(ObjectTypeEnum type, object specialParam = null)
        {
            switch (type)
            {
                case ObjectTypeEnum.GemYellow:
                case ObjectTypeEnum.GemRed:
                case ObjectTypeEnum.GemBlue:
                case ObjectTypeEnum.GemGreen:
                case ObjectTypeEnum.GemPurple:
                    // Gem types require specialParam to be a boxed int (the destroy sound number);
                    // any other value makes the unboxing cast throw.
                    PlaySoundGemDestroy((int)specialParam);
                    break;

                case ObjectTypeEnum.Egg:
                case ObjectTypeEnum.Dragonling:
                case ObjectTypeEnum.PowerUpBomb:
                case ObjectTypeEnum.PowerUpArrow:
                case ObjectTypeEnum.PowerUpPrism:
                case ObjectTypeEnum.ObstacleDigging:
                case ObjectTypeEnum.Slime:
                case ObjectTypeEnum.PrisonDoor:
                case ObjectTypeEnum.Prisoner:
                    PlaySoundDamageObjects(type);
                    break;

                default:
                    DebugLogger.Log("Cant play sound! Object type '" + type + "' is not supported!");
                    break;
            }
        }

        /// <summary>
        /// Same mapping as the ObjectTypeEnum overload, plus Dragon and Boss, which need the object
        /// itself to read its DragonType.
        /// </summary>
        public void PlaySoundDamage(BaseGameObject gameObject, object specialParam = null)
        {
            var type = gameObject.ObjectType;
            switch (type)
            {
                case ObjectTypeEnum.GemYellow:
                case ObjectTypeEnum.GemRed:
                case ObjectTypeEnum.GemBlue:
                case ObjectTypeEnum.GemGreen:
                case ObjectTypeEnum.GemPurple:
                    PlaySoundGemDestroy((int) specialParam);
                    break;

                case ObjectTypeEnum.Egg:
                case ObjectTypeEnum.Dragonling:
                case ObjectTypeEnum.PowerUpBomb:
                case ObjectTypeEnum.PowerUpArrow:
                case ObjectTypeEnum.PowerUpPrism:
                case ObjectTypeEnum.ObstacleDigging:
                case ObjectTypeEnum.Slime:
                case ObjectTypeEnum.PrisonDoor:
                case ObjectTypeEnum.Prisoner:
                    PlaySoundDamageObjects(type);
                    break;

                case ObjectTypeEnum.Dragon:
                case ObjectTypeEnum.Boss:
                    var dragon = gameObject as Dragon;
                    // For Dragon and Boss the object must be a Dragon and specialParam a boxed
                    // bool: true plays the destroy sound, false the damage sound.
                    PlaySoundDamageDragon(dragon.DragonType, (bool)specialParam);
                    break;

                default:
                    DebugLogger.Log("Cant play sound! Object type '" + type + "' is not supported!");
                    break;
            }
        }

        public void PlaySoundCreate(ObjectTypeEnum type)
        {
            switch (type)
            {
                case ObjectTypeEnum.PowerUpBomb:
                case ObjectTypeEnum.PowerUpArrow:
                case ObjectTypeEnum.PowerUpPrism:
                    PlaySoundCreateObjects(type);
                    break;

                default:
                    DebugLogger.Log("Cant play sound! Object type '" + type + "' is not supported!");
                    break;
            }
        }

        /// <summary>
        /// Play pop up sound and returns reference to it's playing SHOT sound
        /// </summary>
        /// <param name="type">The required music to be played, if such exists, null otherwise</param>    
        /// <param name="specialParam">The additional param for some types of sound</param>    
        public AudioClip PlaySoundUi(UIAudioClipTypes type, object specialParam = null)
        {
            switch (type)
            {
                case UIAudioClipTypes.Star1:
                case UIAudioClipTypes.Star2:
                case UIAudioClipTypes.Star3:
                    // For star types the number in specialParam chooses the star, not the passed
                    // type: Star3 with specialParam 1 plays Star2.
                    return PlayUiAudioClip(GetStarTypeByNumber((int) specialParam));

                default:
                    return PlayUiAudioClip(type);
            }
        }

        public AudioClip PlaySoundAction(ObjectTypeEnum type)
        {
            AudioClip clip = null;
            switch (type)
            {
                case ObjectTypeEnum.Slime:
                case ObjectTypeEnum.Dragonling:
                case ObjectTypeEnum.PowerUpBomb:
                case ObjectTypeEnum.PowerUpArrow:
                    clip = PlaySoundObjectsAction(type);
                    break;

                case ObjectTypeEnum.Dragon:
                case ObjectTypeEnum.Boss:
                    // The dragon attack sound is played, but its clip is not returned, so callers
                    // get null for Dragon and Boss.
                    PlaySoundAttackDragon();
                    break;

                default:
                    DebugLogger.Log("Cant play sound! Object type '" + type + "' is not supported!");
                    break;
            }

            return clip;
        }

        public void PlaySoundAddToTrack(BaseGameObject gameObject, int objectsInTrack)
        {
            // Clamps to the last path: with 5 paths, a count of 7 plays index 4.
            if (objectsInTrack >= SoundConstants.ListSoundPathTrackSelect.Count)
            {
                objectsInTrack = SoundConstants.ListSoundPathTrackSelect.Count - 1;
            }
            PlaySound(SoundConstants.ListSoundPathTrackSelect[objectsInTrack]);

            if (gameObject.ObjectType == ObjectTypeEnum.Dragon || gameObject.ObjectType == ObjectTypeEnum.Boss)
            {
                // Dragons and bosses also play a click sound chosen by their own dragon type,
                // after the track sound.
                PlaySoundTrackAddedDragon((gameObject as Dragon).DragonType);
            }
        }

        public void PlaySoundRemoveFromTrack(int objectsInTrack)
        {
            if (objectsInTrack >= SoundConstants.ListSoundPathTrackSelect.Count)
            {
                objectsInTrack = SoundConstants.ListSoundPathTrackSelect.Count - 1;
            }
            // Plays the entry one below the clamped count, so callers must pass at least 1: with 5
            // paths, 3 plays index 2 and 9 is clamped to 4 and plays index 3.
            PlaySound(SoundConstants.ListSoundPathTrackSelect[objectsInTrack - 1]);
        }

        public void PlayDropSound()
        {
            // The int overload of Random.Range excludes its upper bound, so the index stays within
            // the list.
            int indexDrop = UnityEngine.Random.Range(0, SoundConstants.ListSoundItemDrop.Count);
            PlaySound(SoundConstants.ListSoundItemDrop[indexDrop]);
        }

        /// <summary>
        /// Play music from popup
        /// </summary>
        public bool PlayPopupSound(AudioClip clip)
        {
            if (null == clip)
                return false;
            // Returns true for any non-null clip, even when sounds are off and nothing was played.
            if (IsSoundOn == true)
                _soundAudioSource.PlayOneShot(clip);
            return true;
        }

        public bool PlayPopupSettingBtn(AudioClip clip)
        {
            if (null == clip)
                return false;
            // Plays whatever the IsSoundOn setting, unlike PlayPopupSound; the NGUI volume is not
            // applied to this AudioSource.
            _soundAudioSource.PlayOneShot(clip);
            return true;
        }

        /// <summary>
        /// Monitors whether the background music is playing and starts it if it is not
        /// </summary>
        private void Update()
        {
            // Music is not set to loop, so each time a track ends this picks a clip again; in game
            // levels that can be a different random track from the location pool.
            if ( IsMusicOn == true && _musicAudioSource.isPlaying == false ) 
            {
                ChooseBackClip();
            }
        }

        private void OnLevelWasLoaded(int level)
        {
            // Unity sends this after a scene loads; stopping the old track lets Update choose a
            // clip for the new scene on the next frame.
            _musicAudioSource.Stop();
        }

        private AudioClip GetLocationBackClip()
        {
            AudioClip clip = null;
            // Any failure here, including a missing GameManager, missing level data or a location
            // with no entry in LocationMusic, is logged and yields null, so PlayBackClip plays
            // nothing.
            try
            {
                var locationType = GameManager<BaseGameObject>.Instance.CurrentLevelData.LocationType;
                var isDailyEvent = GameManager<BaseGameObject>.Instance.CurrentLevelData.IsDailyEventLevel;

                if (isDailyEvent == true)
                {
                    clip = GetSound("Menu/tower_game_background.wav");
                }
                else
                {
                    var pool = SoundConstants.LocationMusic[locationType];
                    var randomIndex = UnityEngine.Random.Range(0, pool.Length);
                    // Random.Range with int bounds already returns an index below pool.Length, so
                    // a non-empty pool uses randomIndex.
                    var music = randomIndex >= pool.Length ? pool[0] : pool[randomIndex];
                    clip = GetSound(music);
                }
            }
            catch (Exception)
            {
                DebugLogger.Log("GameManager have not created yet");
            }

            return clip;
        }

        /// <summary>
        /// Chooses the background clip for the current scene and plays it
        /// if music is enabled and no background clip is playing.
        /// </summary>
        private void ChooseBackClip()
        {
            AudioClip clip = null;
            switch (NavigationService.CurrentSceneType)
            {
                case SceneType.Map:
                    clip = SoundMenu;
                    break;
                case SceneType.DailyEvent:
                    // The daily event tower plays its triumph track once DailyEventManager reports
                    // the event completed.
                    clip = GetSound(DailyEventManager.Instance.IsDailyEventCompleted ? 
                        "Menu/tower_triumph_background.wav" : 
                        "Menu/tower_background.wav");
                    break;
                case SceneType.Game:
                    clip = GetLocationBackClip();
                    break;
                default:
                    // Scenes with no music give null; Update then calls this every frame while
                    // music is on, with no effect.
                    clip = null;
                    break;
            }
            PlayBackClip(clip);
        }

        /// <summary>
        /// React for event when IsSounds in AppSettings was changed
        /// </summary>
        private void SoundOnChange()
        {
            IsSoundOn = AppSettings.Instance.IsSoundsOn;
        }
            
        /// <summary>
        /// React for event when IsMusic in AppSettings was changed
        /// </summary>
        private void MusicOnChange()
        {
            IsMusicOn = AppSettings.Instance.IsMusicOn;
        }

        private AudioClip PlaySound(string soundPath)
        {
            // Loads on first request and caches the result under the relative path, so later calls
            // reuse the same clip.
            if (false == _soundsStorage.ContainsKey(soundPath))
            {
                _soundsStorage[soundPath] = AssetBundleLoader.Instance.LoadFromBundle<AudioClip>("Assets/AdditionalAssets/Sounds/" + soundPath) ;
            }

            var clip = _soundsStorage[soundPath];
            
            // The Unity bool conversion skips null or destroyed clips; the clip is returned even
            // when sound is off or nothing played.
            if (IsSoundOn && clip)
            {
                _soundAudioSource.PlayOneShot(clip);
            }

            return clip;
        }
        
        private AudioClip GetSound(string soundPath)
        {
            if (false == _soundsStorage.ContainsKey(soundPath))
            {
                // Same lazy loading as PlaySound, without playing; used for music clips that
                // PlayBackClip then plays.
                _soundsStorage[soundPath] = AssetBundleLoader.Instance.LoadFromBundle<AudioClip>("Assets/AdditionalAssets/Sounds/" + soundPath);
            }

            return _soundsStorage[soundPath];
        }

        private void PlayBackClip(AudioClip clip)
        {
            // Starts a clip only when music is on, a clip exists, nothing is playing and
            // PauseBackgroundMusic has not paused music; the last check keeps Update from
            // restarting paused music.
            if (IsMusicOn && clip != null && !_musicAudioSource.isPlaying && !_bgMusicPaused)
            {
                _musicAudioSource.clip = clip;
                _musicAudioSource.Play();
            }
        }

        private AudioClip PlayUiAudioClip(UIAudioClipTypes type)
        {
            return PlaySound(SoundConstants.ListSoundUi[type]);
        }

        /// <summary>
        /// Maps 0, 1, 2 to Star1, Star2, Star3; any other number falls back to Star1.
        /// </summary>
        public static UIAudioClipTypes GetStarTypeByNumber(int number)
        {
            switch (number)
            {
                case 0:
                    return UIAudioClipTypes.Star1;
                case 1:
                    return UIAudioClipTypes.Star2;
                case 2:
                    return UIAudioClipTypes.Star3;
                default:
                    return UIAudioClipTypes.Star1;
            }
        }

        private void PlaySoundGemDestroy(int destroySoundNumber = 0)
        {
            // The number is clamped against the length of ListSoundPathTrackSelect before indexing
            // ListSoundPathGemDamage.
            if (destroySoundNumber >= SoundConstants.ListSoundPathTrackSelect.Count)
                destroySoundNumber = SoundConstants.ListSoundPathTrackSelect.Count - 1;
            PlaySound(SoundConstants.ListSoundPathGemDamage[destroySoundNumber]);
        }

        private void PlaySoundDamageObjects(ObjectTypeEnum type)
        {
            PlaySound(SoundConstants.ListSoundPathObjectsDamage[type]);
        }

        private void PlaySoundCreateObjects(ObjectTypeEnum type)
        {
            PlaySound(SoundConstants.ListSoundPathObjectsCreate[type]);
        }

        private AudioClip PlaySoundObjectsAction(ObjectTypeEnum type)
        {
            var clipName = SoundConstants.ListSoundPathObjectsAction[type];
            return PlaySound(clipName);
        }

        private string GetDragonClipByLevelType(DragonAudioClipTypes type)
        {
            // Picks the dragon clip set by the current level's location; Ice, North and Arabic
            // share the Water set, Swamp, Autumn and Farm the Forest set, and other locations give
            // null.
            switch (GameManager<BaseGameObject>.Instance.CurrentLevelData.LocationType)
            {
                case WorldLocationType.Forest:
                    return SoundConstants.ListSoundPathDragonForest[type];
                case WorldLocationType.Water:
                    return SoundConstants.ListSoundPathDragonWater[type];
                case WorldLocationType.Underground:
                    return SoundConstants.ListSoundPathDragonUnderground[type];
                case WorldLocationType.Lava:
                    return SoundConstants.ListSoundPathDragonLava[type];
                case WorldLocationType.Air:
                    return SoundConstants.ListSoundPathDragonAir[type];
                case WorldLocationType.Ice:
                    return SoundConstants.ListSoundPathDragonWater[type];
                case WorldLocationType.Swamp:
                    return SoundConstants.ListSoundPathDragonForest[type];
                case WorldLocationType.Autumn:
                    return SoundConstants.ListSoundPathDragonForest[type];
                case WorldLocationType.North:
                    return SoundConstants.ListSoundPathDragonWater[type];
                case WorldLocationType.Farm:
                    return SoundConstants.ListSoundPathDragonForest[type];
                case WorldLocationType.Arabic:
                    return SoundConstants.ListSoundPathDragonWater[type];
                default:
                    return null;
            }
        }

        private string GetDragonClipByDragonType(WorldLocationType dragonType, DragonAudioClipTypes type)
        {
            // Maps each dragon type to a different sound set: Forest dragons use Lava sounds,
            // Water use Underground, Underground use Forest, Lava use Water, and Air keeps Air;
            // other types give null.
            switch (dragonType)
            {
                case WorldLocationType.Forest:
                    return SoundConstants.ListSoundPathDragonLava[type];
                case WorldLocationType.Water:
                    return SoundConstants.ListSoundPathDragonUnderground[type];
                case WorldLocationType.Underground:
                    return SoundConstants.ListSoundPathDragonForest[type];
                case WorldLocationType.Lava:
                    return SoundConstants.ListSoundPathDragonWater[type];
                case WorldLocationType.Air:
                    return SoundConstants.ListSoundPathDragonAir[type];

                default:
                    return null;
            }
        }

        private void PlaySoundTrackAddedDragon(WorldLocationType dragonType)
        {
            PlaySound(GetDragonClipByDragonType(dragonType, DragonAudioClipTypes.DragonClipID_Click));
        }

        private void PlaySoundDamageDragon(WorldLocationType dragonType, bool isDestroy)
        {
            if (isDestroy)
            {
                PlaySound(GetDragonClipByDragonType(dragonType, DragonAudioClipTypes.DragonClipID_Destroy));
            }
            else
            {
                PlaySound(GetDragonClipByDragonType(dragonType, DragonAudioClipTypes.DragonClipID_Damage));
            }
        }

        private void PlaySoundAttackDragon()
        {
            // The attack sound follows the WorkerDragons attack type rather than a particular
            // dragon object.
            var workerDragon = CellSuperVisor.CellSuperVisor.Instance.GetWorkerByType<WorkerDragons>() as WorkerDragons;
            PlaySound(GetDragonClipByDragonType(workerDragon.DragonsAttackType, DragonAudioClipTypes.DragonClipID_Attack));
        }

        public void Unload()
        {
            foreach (var valuePair in _soundsStorage)
            {
                // Releases each cached clip; SoundMenu is not in the cache and stays loaded.
                Resources.UnloadAsset(valuePair.Value);
            }
            _soundsStorage.Clear();
            // Clearing the pause lets PlayBackClip start music again after the unload.
            _bgMusicPaused = false;
        }

        /// <summary>
        /// Set only by PauseBackgroundMusic and cleared by Unload; read by PlayBackClip.
        /// </summary>
        private bool _bgMusicPaused;

        public void PauseBackgroundMusic(bool pause)
        {
            // Calls made while music is off are ignored and do not change the pause flag.
            if (false == IsMusicOn)
                return;
            
            _bgMusicPaused = pause;

            if (pause)
                _musicAudioSource.Stop();
            else
                _musicAudioSource.Play();
        }
    }
}
