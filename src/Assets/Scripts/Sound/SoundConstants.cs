/*
 * Holds the game's audio file paths as static lookup tables keyed by object type, UI clip type,
 * dragon clip type or world location, plus flat lists for track selection, gem destruction and
 * item drops. The static constructor fills every table once, before the first use of any static
 * field. Reading only the const strings does not trigger it, because C# inlines consts. Each Init
 * method writes only its own field and reads none of the others, so their call order does not
 * matter. Every entry is a relative path with no leading slash, and MusicPath ends in a slash, so
 * an entry can be appended to it directly.
 */
using System.Collections.Generic;
using Assets.Scripts.Sound;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Sound
{
    internal static class SoundConstants
    {
        /// <summary>
        /// Common folder prefix. It ends with a slash, so plain concatenation with any entry below,
        /// for example MusicPath + SoundPathMenu, gives a full asset path.
        /// </summary>
        public const string MusicPath = "Assets/AdditionalAssets/Sounds/";

        /// <summary>
        /// Background music for the menu and the daily event screens is kept as consts rather than
        /// table entries. These paths are relative to MusicPath like every other entry.
        /// </summary>
        public const string SoundPathMenu = "Menu/LQ Menu Music.wav";
        public const string SoundPathDailyEventScene = "Menu/tower_background.wav";
        public const string SoundPathDailyEventSceneWin = "Menu/tower_triumph_background.wav";
        public const string SoundPathDailyEventLevel = "Menu/tower_game_background.wav";

        /// <summary>
        /// Each location maps to an array, but every array filled here holds exactly one path, so
        /// index 0 is the only valid index.
        /// </summary>
        public static Dictionary<Assets.Scripts.Game.WorldLocationType, string[]> LocationMusic;
        /// <summary>
        /// These lists are indexed from 0; their sizes are fixed by the Init methods below.
        /// </summary>
        public static List<string> ListSoundPathTrackSelect;
        public static List<string> ListSoundPathGemDamage;
        public static List<string> ListSoundItemDrop;

        /// <summary>
        /// Each per-object-type table covers only a few types. The indexer throws
        /// KeyNotFoundException for any other type, so callers that may pass other types need
        /// TryGetValue or ContainsKey.
        /// </summary>
        public static Dictionary<ObjectTypeEnum, string> ListSoundPathObjectsDamage;
        public static Dictionary<ObjectTypeEnum, string> ListSoundPathObjectsCreate;
        public static Dictionary<ObjectTypeEnum, string> ListSoundPathObjectsAction;

        public static Dictionary<UIAudioClipTypes, string> ListSoundUi;

        /// <summary>
        /// One table per dragon location, each filled with the same four clip keys, so a clip
        /// lookup that works for one location works for all five.
        /// </summary>
        public static Dictionary<DragonAudioClipTypes, string> ListSoundPathDragonForest;
        public static Dictionary<DragonAudioClipTypes, string> ListSoundPathDragonWater;
        public static Dictionary<DragonAudioClipTypes, string> ListSoundPathDragonUnderground;
        public static Dictionary<DragonAudioClipTypes, string> ListSoundPathDragonLava;
        public static Dictionary<DragonAudioClipTypes, string> ListSoundPathDragonAir;

        /// <summary>
        /// Runs once, before the first access to any static field. If any Init call throws, later
        /// uses of the class fail with TypeInitializationException.
        /// </summary>
        static SoundConstants()
        {
            InitSoundTrackSelect();
            InitSoundItemDrop();
            InitSoundGemDamage();
            InitSoundObjectsDamage();
            InitSoundObjectsAction();
            InitSoundObjectsCreate();
            InitSoundDragon();
            InitSoundUi();
            InitLocationMusic();
        }

        /// <summary>
        /// Action sounds exist for four object types, and the arrow and bomb power-ups share one
        /// file. The prism has no action entry here even though it has create and damage entries.
        /// </summary>
        private static void InitSoundObjectsAction()
        {
            ListSoundPathObjectsAction = new Dictionary<ObjectTypeEnum, string>();

            ListSoundPathObjectsAction[ObjectTypeEnum.Dragonling] = "EggAndDragonling/Feed.wav";

            ListSoundPathObjectsAction[ObjectTypeEnum.Slime] = "Slime/OilSpreads.wav";

            ListSoundPathObjectsAction[ObjectTypeEnum.PowerUpArrow] = "PowerUps/ArrowBomb.wav";
            ListSoundPathObjectsAction[ObjectTypeEnum.PowerUpBomb] = "PowerUps/ArrowBomb.wav";
        }

        /// <summary>
        /// All three power-ups share a single creation sound, and no other object type has a key.
        /// </summary>
        private static void InitSoundObjectsCreate()
        {
            ListSoundPathObjectsCreate = new Dictionary<ObjectTypeEnum, string>();

            ListSoundPathObjectsCreate[ObjectTypeEnum.PowerUpArrow] = "PowerUps/PowerUpCreate.wav";
            ListSoundPathObjectsCreate[ObjectTypeEnum.PowerUpBomb] = "PowerUps/PowerUpCreate.wav";
            ListSoundPathObjectsCreate[ObjectTypeEnum.PowerUpPrism] = "PowerUps/PowerUpCreate.wav";
        }

        /// <summary>
        /// Fifteen track-select clips where index i holds Select number i+1. For example, index 0
        /// is Select01 and index 14 is Select15, so valid indexes run from 0 to 14.
        /// </summary>
        private static void InitSoundTrackSelect()
        {
            ListSoundPathTrackSelect = new List<string>
            {
                "Track/Select01.wav",
                "Track/Select02.wav",
                "Track/Select03.wav",
                "Track/Select04.wav",
                "Track/Select05.wav",
                "Track/Select06.wav",
                "Track/Select07.wav",
                "Track/Select08.wav",
                "Track/Select09.wav",
                "Track/Select10.wav",
                "Track/Select11.wav",
                "Track/Select12.wav",
                "Track/Select13.wav",
                "Track/Select14.wav",
                "Track/Select15.wav"
            };
        }

        /// <summary>
        /// Fifteen gem destruction clips numbered like the track list: index 0 is Destroy01 and
        /// index 14 is Destroy15.
        /// </summary>
        private static void InitSoundGemDamage()
        {
            ListSoundPathGemDamage = new List<string>
            {
                "Gem/Destroy/Destroy01.wav",
                "Gem/Destroy/Destroy02.wav",
                "Gem/Destroy/Destroy03.wav",
                "Gem/Destroy/Destroy04.wav",
                "Gem/Destroy/Destroy05.wav",
                "Gem/Destroy/Destroy06.wav",
                "Gem/Destroy/Destroy07.wav",
                "Gem/Destroy/Destroy08.wav",
                "Gem/Destroy/Destroy09.wav",
                "Gem/Destroy/Destroy10.wav",
                "Gem/Destroy/Destroy11.wav",
                "Gem/Destroy/Destroy12.wav",
                "Gem/Destroy/Destroy13.wav",
                "Gem/Destroy/Destroy14.wav",
                "Gem/Destroy/Destroy15.wav"
            };
        }

        /// <summary>
        /// Two drop clips at indexes 0 and 1. The second file name has a 2 suffix and the first has
        /// none.
        /// </summary>
        private static void InitSoundItemDrop()
        {
            ListSoundItemDrop = new List<string>
            {
                "Gem/Drop/Drop.wav",
                "Gem/Drop/Drop2.wav"
            };
        }

        /// <summary>
        /// The egg, dragonling and prisoner share one damage clip, while each power-up gets its
        /// own. This differs from the create table, where the power-ups share one file.
        /// </summary>
        private static void InitSoundObjectsDamage()
        {
            ListSoundPathObjectsDamage = new Dictionary<ObjectTypeEnum, string>();

            ListSoundPathObjectsDamage[ObjectTypeEnum.ObstacleDigging] = "Dirt/Stone.wav";
            ListSoundPathObjectsDamage[ObjectTypeEnum.Egg] = "EggAndDragonling/SuperHappy.wav";
            ListSoundPathObjectsDamage[ObjectTypeEnum.Dragonling] = "EggAndDragonling/SuperHappy.wav";
            ListSoundPathObjectsDamage[ObjectTypeEnum.Prisoner] = "EggAndDragonling/SuperHappy.wav";
            ListSoundPathObjectsDamage[ObjectTypeEnum.Slime] = "Slime/OilBroken.wav";

            ListSoundPathObjectsDamage[ObjectTypeEnum.PrisonDoor] = "Door/Prison.wav";

            ListSoundPathObjectsDamage[ObjectTypeEnum.PowerUpArrow] = "PowerUps/Arrow.wav";
            ListSoundPathObjectsDamage[ObjectTypeEnum.PowerUpBomb] = "PowerUps/Bomb.wav";
            ListSoundPathObjectsDamage[ObjectTypeEnum.PowerUpPrism] = "PowerUps/Prism.wav";
        }

        /// <summary>
        /// Each path follows the pattern Dragon/&lt;folder&gt;/&lt;clip&gt;.wav, where the folder
        /// names the location. Supporting another location therefore needs a new table and a new
        /// field, not a new key.
        /// </summary>
        private static void InitSoundDragon()
        {
            ListSoundPathDragonForest = new Dictionary<DragonAudioClipTypes, string>();
            ListSoundPathDragonForest[DragonAudioClipTypes.DragonClipID_Attack] = "Dragon/Forest/Attack.wav";
            ListSoundPathDragonForest[DragonAudioClipTypes.DragonClipID_Click] = "Dragon/Forest/Click.wav";
            ListSoundPathDragonForest[DragonAudioClipTypes.DragonClipID_Damage] = "Dragon/Forest/Damage.wav";
            ListSoundPathDragonForest[DragonAudioClipTypes.DragonClipID_Destroy] = "Dragon/Forest/Destroy.wav";

            ListSoundPathDragonWater = new Dictionary<DragonAudioClipTypes, string>();
            ListSoundPathDragonWater[DragonAudioClipTypes.DragonClipID_Attack] = "Dragon/Water/Attack.wav";
            ListSoundPathDragonWater[DragonAudioClipTypes.DragonClipID_Click] = "Dragon/Water/Click.wav";
            ListSoundPathDragonWater[DragonAudioClipTypes.DragonClipID_Damage] = "Dragon/Water/Damage.wav";
            ListSoundPathDragonWater[DragonAudioClipTypes.DragonClipID_Destroy] = "Dragon/Water/Destroy.wav";

            ListSoundPathDragonUnderground = new Dictionary<DragonAudioClipTypes, string>();
            ListSoundPathDragonUnderground[DragonAudioClipTypes.DragonClipID_Attack] = "Dragon/Underground/Attack.wav";
            ListSoundPathDragonUnderground[DragonAudioClipTypes.DragonClipID_Click] = "Dragon/Underground/Click.wav";
            ListSoundPathDragonUnderground[DragonAudioClipTypes.DragonClipID_Damage] = "Dragon/Underground/Damage.wav";
            ListSoundPathDragonUnderground[DragonAudioClipTypes.DragonClipID_Destroy] = "Dragon/Underground/Destroy.wav";

            ListSoundPathDragonLava = new Dictionary<DragonAudioClipTypes, string>();
            ListSoundPathDragonLava[DragonAudioClipTypes.DragonClipID_Attack] = "Dragon/Lava/Attack.wav";
            ListSoundPathDragonLava[DragonAudioClipTypes.DragonClipID_Click] = "Dragon/Lava/Click.wav";
            ListSoundPathDragonLava[DragonAudioClipTypes.DragonClipID_Damage] = "Dragon/Lava/Damage.wav";
            ListSoundPathDragonLava[DragonAudioClipTypes.DragonClipID_Destroy] = "Dragon/Lava/Destroy.wav";

            ListSoundPathDragonAir = new Dictionary<DragonAudioClipTypes, string>();
            ListSoundPathDragonAir[DragonAudioClipTypes.DragonClipID_Attack] = "Dragon/Air/Attack.wav";
            ListSoundPathDragonAir[DragonAudioClipTypes.DragonClipID_Click] = "Dragon/Air/Click.wav";
            ListSoundPathDragonAir[DragonAudioClipTypes.DragonClipID_Damage] = "Dragon/Air/Damage.wav";
            ListSoundPathDragonAir[DragonAudioClipTypes.DragonClipID_Destroy] = "Dragon/Air/Destroy.wav";
        }

        /// <summary>
        /// Fifteen keys in total: ten general interface sounds, then five tower door sounds under
        /// UI/DailyEvent. The door sounds are numbered 01 to 05 to match TowerStage1 to
        /// TowerStage5.
        /// </summary>
        private static void InitSoundUi()
        {
            ListSoundUi = new Dictionary<UIAudioClipTypes, string>();

            ListSoundUi[UIAudioClipTypes.ButtonClick] = "UI/Button_Click.wav";
            ListSoundUi[UIAudioClipTypes.ButtonPress] = "UI/Button_Press.wav";
            ListSoundUi[UIAudioClipTypes.LevelLose] = "UI/Level_Lose.wav";
            ListSoundUi[UIAudioClipTypes.LevelVictory] = "UI/Level_Victory.wav";
            ListSoundUi[UIAudioClipTypes.PopupClose] = "UI/Pop-up_close.wav";
            ListSoundUi[UIAudioClipTypes.PopupLevel] = "UI/Pop-up_Level.wav";
            ListSoundUi[UIAudioClipTypes.PopupOpen] = "UI/Pop-up_open.wav";
            ListSoundUi[UIAudioClipTypes.Star1] = "UI/Star01.wav";
            ListSoundUi[UIAudioClipTypes.Star2] = "UI/Star02.wav";
            ListSoundUi[UIAudioClipTypes.Star3] = "UI/Star03.wav";

            ListSoundUi[UIAudioClipTypes.TowerStage1] = "UI/DailyEvent/sfx_towerdoor01.wav";
            ListSoundUi[UIAudioClipTypes.TowerStage2] = "UI/DailyEvent/sfx_towerdoor02.wav";
            ListSoundUi[UIAudioClipTypes.TowerStage3] = "UI/DailyEvent/sfx_towerdoor03.wav";
            ListSoundUi[UIAudioClipTypes.TowerStage4] = "UI/DailyEvent/sfx_towerdoor04.wav";
            ListSoundUi[UIAudioClipTypes.TowerStage5] = "UI/DailyEvent/sfx_towerdoor05.wav";
        }

        /// <summary>
        /// Twenty locations share eleven distinct tracks, and several locations reuse another one's
        /// file. For example, Chinese reuses the Lava track, and both Vikings and River reuse the
        /// Underwater track. A location not listed here has no key.
        /// </summary>
        private static void InitLocationMusic()
        {
            LocationMusic = new Dictionary<Assets.Scripts.Game.WorldLocationType, string[]>();

            LocationMusic[Assets.Scripts.Game.WorldLocationType.Forest] = new string[] { "Levels/LQ Level Forest!.wav" };
            LocationMusic[Assets.Scripts.Game.WorldLocationType.Water] = new string[] { "Levels/LQ Level Underwater!.wav" };
            LocationMusic[Assets.Scripts.Game.WorldLocationType.Underground] = new string[] { "Levels/LQ Level Underground!.wav" };
            LocationMusic[Assets.Scripts.Game.WorldLocationType.Lava] = new string[] { "Levels/LQ Level Lava!.wav" };
            LocationMusic[Assets.Scripts.Game.WorldLocationType.Air] = new string[] { "Levels/LQ Level Air!.wav" };

            // From here on, a file name does not always match its location name; for example, Ice
            // uses the Mountains track and North uses the Snow track.
            LocationMusic[Assets.Scripts.Game.WorldLocationType.Ice] = new string[] { "Levels/LQ Level Mountains!.wav" };
            LocationMusic[Assets.Scripts.Game.WorldLocationType.Swamp] = new string[] { "Levels/LQ Level Swampland!.wav" };
            LocationMusic[Assets.Scripts.Game.WorldLocationType.Autumn] = new string[] { "Levels/LQ Level Autumn!.wav" };
            LocationMusic[Assets.Scripts.Game.WorldLocationType.North] = new string[] { "Levels/LQ Level Snow!.wav" };
            LocationMusic[Assets.Scripts.Game.WorldLocationType.Farm] = new string[] { "Levels/LQ Level Field!.wav" };
            LocationMusic[Assets.Scripts.Game.WorldLocationType.Arabic] = new string[] { "Levels/LQ Level Desert!.wav" };
            LocationMusic[Assets.Scripts.Game.WorldLocationType.Chinese] = new string[] { "Levels/LQ Level Lava!.wav" };
            LocationMusic[Assets.Scripts.Game.WorldLocationType.Canyon] = new string[] { "Levels/LQ Level Underground!.wav" };
            LocationMusic[Assets.Scripts.Game.WorldLocationType.DarkForest] = new string[] { "Levels/LQ Level Air!.wav" };
            LocationMusic[Assets.Scripts.Game.WorldLocationType.Vikings] = new string[] { "Levels/LQ Level Underwater!.wav" };
            LocationMusic[Assets.Scripts.Game.WorldLocationType.Jungles] = new string[] { "Levels/LQ Level Forest!.wav" };
            LocationMusic[Assets.Scripts.Game.WorldLocationType.River] = new string[] { "Levels/LQ Level Underwater!.wav" };
            LocationMusic[Assets.Scripts.Game.WorldLocationType.Village] = new string[] { "Levels/LQ Level Field!.wav" };
            LocationMusic[Assets.Scripts.Game.WorldLocationType.Greek] = new string[] { "Levels/LQ Level Desert!.wav" };
            LocationMusic[Assets.Scripts.Game.WorldLocationType.Maya] = new string[] { "Levels/LQ Level Air!.wav" };
        }
    }
}
