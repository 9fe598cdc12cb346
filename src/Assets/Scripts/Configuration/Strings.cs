/*
 * Maps game enums and ResourceIdentifier keys to prefab paths, sprite names, texture paths,
 * player-facing text and frame level numbers, all held in process-wide static tables. Field
 * initializers create every dictionary, and the static constructor then fills each one once,
 * before any member of the class is first used. Most getters check ContainsKey and return null for
 * a missing key instead of throwing; GetLevelFrames returns int.MaxValue instead, and
 * GetUriFrameAvatars answers the zero FramesType value with a fixed name. Some entries in the main
 * object table copy paths from earlier entries, so the order of its Add calls matters. Paths come
 * in two forms, extensionless Prefabs/... or Textures/... names and full Assets/... paths with
 * file extensions, so a caller receiving a path cannot assume which form it has.
 */
using System.Collections.Generic;
using Assets.Scripts.Boosts;
using Assets.Scripts.Game;
using Assets.Scripts.Game.LevelTarget;
using Assets.Scripts.GameData;
using Assets.Scripts.Map.Class;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Server.Store.Purchases;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Configuration
{
    /// <summary>
    /// Holds only static state, so every table is shared by all code in the process. The dictionary
    /// fields are readonly only as references and their contents can still change. The string
    /// fields and the avatar list near the top are plain public statics, so any code can reassign
    /// them at runtime.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Tutorial overlay prefabs given as extensionless Prefabs/... names, unlike the full
        /// Assets/... paths with .prefab further down.
        /// </summary>
        public static string TutorialDarkRectPrefab = "Prefabs/UI/GameScene/Tutorials/TutorialDarkRect";
        public static string TutorialHoleViewPrefab = "Prefabs/UI/GameScene/Tutorials/TutorialHoleView";
        public static string TutorialPagePrefab = "Prefabs/UI/GameScene/Tutorials/TutorialPage";

        /// <summary>
        /// Ends with a slash so that a bare sprite name can be appended directly; for example,
        /// joining it with Dragon_avatar_air from HudDragonSpriteNames gives
        /// Textures/UI/GameScene/HUD/Dragon_avatar_air. It holds the same text as TexturesPath but
        /// is a separate field.
        /// </summary>
        public static string GetHudDragonPathName = "Textures/UI/GameScene/HUD/";//base path to dragons, last page

        /// <summary>
        /// Three separate result row prefabs in one folder; nothing here chooses between them, so
        /// the caller decides which one to instantiate.
        /// </summary>
        public static string PathResultView = "Prefabs/UI/Popups/RatingPanel/ResultView"; //path to result view
        public static string PathResultViewLast = "Prefabs/UI/Popups/RatingPanel/ResultViewLast";//path to result view last
        public static string PathResultViewFree = "Prefabs/UI/Popups/RatingPanel/ResultViewFree";//path to result view free

        /// <summary>
        /// The folder segment is spelled FriednsPopup; the path is used as a lookup key, not
        /// display text, so it must match the project folder character for character.
        /// </summary>
        public static string PathFriendItem = "Prefabs/UI/Popups/FriednsPopup/ItemFriend";//path to object item friend
        public static string PathInviteItem = "Prefabs/UI/Popups/FriednsPopup/ItemInvite";//path to item inviut in game from settings
        public static string PathMessageAccept = "Prefabs/UI/Popups/FriednsPopup/ItemMessagesAccept";//path to item to message accept from popup
        public static string PathMessageAward = "Prefabs/UI/Popups/FriednsPopup/ItemMessageAward";//path to item to message awards from popup
        public static string PathMessageSend = "Prefabs/UI/Popups/FriednsPopup/ItemMessagesSend";//path to item friend 

        public static string PathTowerIconItem = "Prefabs/Map/TowerIcon";//path to item tower

        /// <summary>
        /// Same string as GetHudDragonPathName, but the two are independent fields, so reassigning
        /// one leaves the other unchanged.
        /// </summary>
        public static string TexturesPath = "Textures/UI/GameScene/HUD/";//texture assets;

        /// <summary>
        /// Avatar icon names in a fixed order. Code that picks an avatar by list index gets icon_2
        /// for index 0 and icon_1 for index 1, so reordering the list changes which icon an
        /// existing index shows. An index of 5 or more throws ArgumentOutOfRangeException.
        /// </summary>
        public static List<string> AvatarTexture = new List<string> { "icon_2", "icon_1", "icon_3", "icon_4", "icon_5" };

        /// <summary>
        /// Main prefab table. Entries are looked up with freshly constructed ResourceIdentifier
        /// instances, both inside InitMainObjectsDictionary and through GetUriResource, so a lookup
        /// finds its entry only if ResourceIdentifier compares by value (Equals and GetHashCode
        /// over its constructor arguments) and not by reference.
        /// </summary>
        internal static readonly IDictionary<ResourceIdentifier, string> UriResourceDictionaryMainObjects = new Dictionary<ResourceIdentifier, string>();

        /// <summary>
        /// A full project-relative asset path including the .prefab extension, not the
        /// extensionless Prefabs/... form, so it cannot be handed to a loader that expects the
        /// other form.
        /// </summary>
        internal static readonly string UriResourceLine =
            "Assets/AdditionalAssets/GameObjects/Prefabs/Line/Line.prefab";
            
        /// <summary>
        /// Extensionless prefab name, in the same form as the tutorial prefab names above.
        /// </summary>
        internal static readonly string UriResourcePowerUpHint = "Prefabs/PowerUpsHints/PowerUpHint";

        /// <summary>
        /// Three dirt textures selected by array index. Index 0 to 2 selects one, and any other
        /// index throws IndexOutOfRangeException, so callers must keep the dirt level count within
        /// this length. The entries are .png texture paths, not prefabs.
        /// </summary>
        internal static readonly string[] UriResourceDirtLevels = new string[]
            {
                "Assets/AdditionalAssets/GameObjects/Textures/Dirt/_Dirt_mat_1_2.png",
                "Assets/AdditionalAssets/GameObjects/Textures/Dirt/_Dirt_mat_1_1.png",
                "Assets/AdditionalAssets/GameObjects/Textures/Dirt/_Dirt_mat_1.png"
            };

        /// <summary>
        /// Follows the same three-slot pattern as the dirt array: index 0 gives
        /// moving_obstacle_1.png and index 2 gives moving_obstacle_3.png, so each index is the
        /// number in the file name minus one.
        /// </summary>
        internal static readonly string[] UriResourceMovingObstacleLevels = new string[]
            {
                "Assets/AdditionalAssets/GameObjects/Prefabs/MovingObstacle/moving_obstacle_1.png",
                "Assets/AdditionalAssets/GameObjects/Prefabs/MovingObstacle/moving_obstacle_2.png",
                "Assets/AdditionalAssets/GameObjects/Prefabs/MovingObstacle/moving_obstacle_3.png"
            };

        /// <summary>
        /// Extensionless prefab name that is not keyed in UriResourceDictionaryMainObjects, so
        /// callers read it directly from this field.
        /// </summary>
        internal static readonly string UriResourceMixFillBar =
                "Prefabs/Fake/MixFillBarPlane";

        /// <summary>
        /// Maps each level target to its HUD icon sprite name. It is filled by
        /// InitHudTargetIconNameDictionary and read through GetHudTargetIconName.
        /// </summary>
        internal static readonly IDictionary<LevelTargetEnum, string> HudTargetIconNames = new Dictionary<LevelTargetEnum, string>();

        /// <summary>
        /// Maps each collect item type to its crystal or power-up icon name, read through
        /// GetCollectItemIconName.
        /// </summary>
        internal static readonly IDictionary<CollectItemType, string> CollectItemIconsNames = new Dictionary<CollectItemType, string>();

        /// <summary>
        /// Maps each location to its HUD stone background sprite. It covers fewer locations than
        /// HudDragonSpriteNames; see InitHudBackgroundSpriteNames.
        /// </summary>
        internal static readonly IDictionary<WorldLocationType, string> HudBackgroundSpriteNames = new Dictionary<WorldLocationType, string>();

        /// <summary>
        /// Maps each location to its HUD dragon avatar sprite. Twenty locations share five sprite
        /// names between them.
        /// </summary>
        internal static readonly IDictionary<WorldLocationType, string> HudDragonSpriteNames = new Dictionary<WorldLocationType, string>();

        /// <summary>
        /// Only Male and Female receive entries, so any other PlayerGenderType value yields null
        /// from GetHudPlayerAvatarSpriteName.
        /// </summary>
        internal static readonly IDictionary<PlayerGenderType, string> HudPlayerAvatarSpriteNames = new Dictionary<PlayerGenderType, string>();

        /// <summary>
        /// Maps each level target to the HUD bar prefab for that target. It is filled with the same
        /// eleven LevelTargetEnum keys as HudTargetIconNames.
        /// </summary>
        internal static readonly IDictionary<LevelTargetEnum, string> UriHudTargetBars = new Dictionary<LevelTargetEnum, string>();

        /// <summary>
        /// Maps each frame type to its frame sprite name. It is filled with the same thirteen keys
        /// as LevelFrames, which holds the level number for each frame.
        /// </summary>
        internal static readonly IDictionary<FramesType, string> UriFrameAvatars = new Dictionary<FramesType, string>();

        /// <summary>
        /// Maps each frame type to its level number, read through GetLevelFrames or handed out
        /// whole by GetFramesAvatars.
        /// </summary>
        internal static readonly IDictionary<FramesType, int> LevelFrames = new Dictionary<FramesType, int>();

        /// <summary>
        /// Maps each colour to its fill bar counter icon, including an entry for Undefined.
        /// </summary>
        internal static readonly IDictionary<ColorEnum, string> FillBarIconNames = new Dictionary<ColorEnum, string>();

        /// <summary>
        /// Extensionless prefab for a single collect item view, stored in the same LevelTargetBars
        /// folder as the collect bar prefab.
        /// </summary>
        internal static readonly string UriCollectItemView =
            "Prefabs/UI/GameScene/Hud/LevelTargetBars/CollectItemView";

        internal static readonly string HudStarAciveName = "star";

        /// <summary>
        /// Maps each location to a full .jpg background path with extension. Unlike the HUD tables,
        /// which reuse a few sprites, almost every location gets its own file.
        /// </summary>
        internal static readonly IDictionary<WorldLocationType, string> GameBackgroundTextureNames = new Dictionary<WorldLocationType, string>();

        /// <summary>
        /// Maps each colour to a leaping dragon .jpg texture. There is no Undefined entry here.
        /// </summary>
        internal static readonly IDictionary<ColorEnum, string> LeapingDragonTextureNames = new Dictionary<ColorEnum, string>();

        /// <summary>
        /// Only XCoins and Gems are filled. No ContainsKey-guarded getter wraps this table, so
        /// reading it with the indexer for any other Currency throws KeyNotFoundException.
        /// </summary>
        internal static readonly IDictionary<Currency, string> CurrencyIcons = new Dictionary<Currency, string>();  
        
        internal static readonly IDictionary<BoostType, string> BoostIconNames = new Dictionary<BoostType, string>();

        /// <summary>
        /// Player-facing boost text, read through GetBoostDescription. The strings are fixed
        /// English literals, and nothing in this class translates them.
        /// </summary>
        internal static readonly IDictionary<BoostType, string> BoostDescriptions = new Dictionary<BoostType, string>();

        /// <summary>
        /// Runs at most once, before the first access to any member of Strings, and after the field
        /// initializers have created every dictionary. If any Init call throws, for example because
        /// Add receives a duplicate key, the type stays unusable and every later access throws
        /// TypeInitializationException.
        /// </summary>
        static Strings()
        {
            // Each Init method fills a different dictionary, so the order of these calls does not
            // matter. The only ordering constraint is on the Add calls inside
            // InitMainObjectsDictionary.
            InitMainObjectsDictionary();   
            InitHudTargetIconNameDictionary();
            InitCollectItemIconsNames();
            InitHudBackgroundSpriteNames();
            InitHudDragonSpriteNames();
            InitHudTargetBarsDictionary();
            InitFillBarIconNamesDictionary();
            InitBoostIconNamesDictionary();
            InitBoostDescriptionsDictionary();
            InitHudPlayerAvatarSpriteNames();
            InitGameBackgroundTextureNames();
            InitLeapingDragonTextureNames();
            InitCurrencyIcons();
            InitUriFrameAvatars();
            InitLevelFrames();
        }

        /// <summary>
        /// Fills the main table in groups, one group per object type. Most coloured types get one
        /// entry for each of Blue, Green, Purple, Red and Yellow, while colourless types use the
        /// one-argument ResourceIdentifier constructor. Dictionary.Add throws ArgumentException on
        /// a repeated identifier, so each new entry must use a combination that is not already
        /// present.
        /// </summary>
        private static void InitMainObjectsDictionary()
        {            
            //Gems
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.GemYellow),
                                                 "Prefabs/GameObjects/ColorGems/GemYellow");

            // Gem keys carry only the object type, with each gem colour being its own
            // ObjectTypeEnum value. A lookup for a gem must therefore build the identifier the
            // same way, with only the type, to match.
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.GemBlue),
                                                 "Prefabs/GameObjects/ColorGems/GemBlue");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.GemRed),
                                                 "Prefabs/GameObjects/ColorGems/GemRed");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.GemGreen),
                                                 "Prefabs/GameObjects/ColorGems/GemGreen");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.GemPurple),
                                                 "Prefabs/GameObjects/ColorGems/GemPurple");
            
            //Dragonlings

            var objectTypeDragonling = ObjectTypeEnum.Dragonling;

            // These five Dragonling entries are read back further down to give Prisoner and
            // LostDragonling the same paths. They must be added before those reads, or the indexer
            // throws KeyNotFoundException inside the static constructor.
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeDragonling, ColorEnum.Blue),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Dragonling/DragonlingBlue.prefab");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeDragonling, ColorEnum.Green),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Dragonling/DragonlingGreen.prefab");
            
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeDragonling, ColorEnum.Purple),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Dragonling/DragonlingPurple.prefab");
            
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeDragonling, ColorEnum.Red),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Dragonling/DragonlingRed.prefab");
            
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeDragonling, ColorEnum.Yellow),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Dragonling/DragonlingYellow.prefab");
            //Power Ups
            
            //Bomb
            var objectTypeBomb = ObjectTypeEnum.PowerUpBomb;

            // The bomb entries use the extensionless Prefabs/... form, while the dragonlings above
            // use full Assets/... paths, so GetUriResource returns either form depending on the
            // key.
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeBomb, ColorEnum.Blue),
                                                 "Prefabs/GameObjects/PowerUps/Bomb/BombBlue");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeBomb, ColorEnum.Green),
                                                 "Prefabs/GameObjects/PowerUps/Bomb/BombGreen");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeBomb, ColorEnum.Purple),
                                                 "Prefabs/GameObjects/PowerUps/Bomb/BombPurple");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeBomb, ColorEnum.Red),
                                                 "Prefabs/GameObjects/PowerUps/Bomb/BombRed");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeBomb, ColorEnum.Yellow),
                                                 "Prefabs/GameObjects/PowerUps/Bomb/BombYellow");
            
            //Arrow

            var objectTypeArrow = ObjectTypeEnum.PowerUpArrow;

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeArrow, ColorEnum.Blue),
                                                 "Prefabs/GameObjects/PowerUps/Arrow/ArrowBlue");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeArrow, ColorEnum.Green),
                                                 "Prefabs/GameObjects/PowerUps/Arrow/ArrowGreen");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeArrow, ColorEnum.Purple),
                                                 "Prefabs/GameObjects/PowerUps/Arrow/ArrowPurple");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeArrow, ColorEnum.Red),
                                                 "Prefabs/GameObjects/PowerUps/Arrow/ArrowRed");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeArrow, ColorEnum.Yellow),
                                                 "Prefabs/GameObjects/PowerUps/Arrow/ArrowYellow");
            
            //Bomb explosion effect

            var objectTypeBombExplosion = ObjectTypeEnum.EffectPowerUpBombExplosion;

            // Explosion effects are keyed by their own effect type plus a colour. For example,
            // (EffectPowerUpBombExplosion, ColorEnum.Blue) gives
            // Prefabs/GameObjects/PowerUps/Bomb/Effects/EBBlue.
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeBombExplosion, ColorEnum.Blue),
                                                 "Prefabs/GameObjects/PowerUps/Bomb/Effects/EBBlue");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeBombExplosion, ColorEnum.Green),
                                                 "Prefabs/GameObjects/PowerUps/Bomb/Effects/EBGreen");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeBombExplosion, ColorEnum.Purple),
                                                 "Prefabs/GameObjects/PowerUps/Bomb/Effects/EBPurple");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeBombExplosion, ColorEnum.Red),
                                                 "Prefabs/GameObjects/PowerUps/Bomb/Effects/EBRed");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeBombExplosion, ColorEnum.Yellow),
                                                 "Prefabs/GameObjects/PowerUps/Bomb/Effects/EBYellow");
            
            //Arrow explosion effect

            var objectTypeArrowExplosion = ObjectTypeEnum.EffectPowerUpArrowExplosion;

            // The arrow effects are keyed the same way: (EffectPowerUpArrowExplosion,
            // ColorEnum.Red) gives .../Arrow/Effects/EARed. Any colour outside the five listed,
            // such as Undefined, gets null from GetUriResource.
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeArrowExplosion, ColorEnum.Blue),
                                                 "Prefabs/GameObjects/PowerUps/Arrow/Effects/EABlue");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeArrowExplosion, ColorEnum.Green),
                                                 "Prefabs/GameObjects/PowerUps/Arrow/Effects/EAGreen");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeArrowExplosion, ColorEnum.Purple),
                                                 "Prefabs/GameObjects/PowerUps/Arrow/Effects/EAPurple");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeArrowExplosion, ColorEnum.Red),
                                                 "Prefabs/GameObjects/PowerUps/Arrow/Effects/EARed");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeArrowExplosion, ColorEnum.Yellow),
                                                 "Prefabs/GameObjects/PowerUps/Arrow/Effects/EAYellow");
            
            //Prism

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.PowerUpPrism),
                                                 "Prefabs/GameObjects/PowerUps/Prism/Prism");

            //Prism explosion effect

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.EffectPowerUpPrismExplosion),
                                                 "Prefabs/GameObjects/PowerUps/Prism/Effects/EffectPrismDrop");

            //Slime
            
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.Slime),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Slime/Slime.prefab");

            // Slime and its two effects have colourless, type-only keys, all stored as full
            // .prefab paths.
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.SlimeExplosion),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Slime/SlimeExplosion.prefab");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.SlimeReproduction),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Slime/SlimeReproduction.prefab");
         
            //Diggings

            //dirt
            //dirt with wood

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.ObstacleDigging),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Dirt/Dirt.prefab");

            // The damage and destroy effects for diggings use extensionless names, unlike the
            // Dirt.prefab entry just above them.
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.EffectDiggingDamage),
                                                 "Prefabs/GameObjects/Dirt/Effects/EffectDropDirt_wood");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.EffectDiggingDestroy),
                                                 "Prefabs/GameObjects/Dirt/Effects/EffectDropDirt");
            
            //Dragons

            var objectTypeDragon = ObjectTypeEnum.Dragon;

            // Dragons are keyed by location, with ColorEnum.Undefined as the colour, so a lookup
            // must pass Undefined explicitly together with the location. Only these five locations
            // have a dragon entry; any other location, such as Ice, yields null.
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeDragon, ColorEnum.Undefined, WorldLocationType.Forest),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Dragons/D1Lava/DragonLava.prefab");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeDragon, ColorEnum.Undefined, WorldLocationType.Water),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Dragons/D2Underground/DragonUnderground.prefab");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeDragon, ColorEnum.Undefined, WorldLocationType.Underground),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Dragons/D3Forest/DragonForest.prefab");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeDragon, ColorEnum.Undefined, WorldLocationType.Lava),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Dragons/D4Water/DragonWater.prefab");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeDragon, ColorEnum.Undefined, WorldLocationType.Air),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Dragons/D5Air/DragonAir.prefab");
            
            //Bosses

            var objectTypeBoss = ObjectTypeEnum.Boss;

            // Bosses use the same keying as dragons (Undefined colour plus location) over the same
            // five locations.
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeBoss, ColorEnum.Undefined, WorldLocationType.Forest),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Boss/BossLava.prefab");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeBoss, ColorEnum.Undefined, WorldLocationType.Water),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Boss/BossUnderwater.prefab");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeBoss, ColorEnum.Undefined, WorldLocationType.Underground),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Boss/BossUnderground.prefab");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeBoss, ColorEnum.Undefined, WorldLocationType.Lava),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Boss/BossForest.prefab");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeBoss, ColorEnum.Undefined, WorldLocationType.Air),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Boss/BossAir.prefab");

            //Dragons explosion effect

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.EffectDragonDamage),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Dragons/Effects/EffectHitDragon.prefab");

            // The dragon hit and death effects are keyed by type alone, so one entry serves every
            // dragon location and colour.
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.EffectDragonDestroy),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Dragons/Effects/EffectDragonDied.prefab");

            //Prison
            
            //door

            var objectTypePrisonDoor = ObjectTypeEnum.PrisonDoor;

            // Prison doors come in the five colours. The prisoners below reuse the plain
            // Dragonling prefabs instead of having paths of their own.
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypePrisonDoor, ColorEnum.Blue),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Prison/PrisonDoorBlue.prefab");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypePrisonDoor, ColorEnum.Green),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Prison/PrisonDoorGreen.prefab");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypePrisonDoor, ColorEnum.Purple),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Prison/PrisonDoorPurple.prefab");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypePrisonDoor, ColorEnum.Red),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Prison/PrisonDoorRed.prefab");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypePrisonDoor, ColorEnum.Yellow),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Prison/PrisonDoorYellow.prefab");

            //prisoner

            var objectTypePrisoner = ObjectTypeEnum.Prisoner;

            // Copies the stored Dragonling path instead of repeating the literal, so changing a
            // Dragonling path also changes the matching Prisoner path. This read requires the
            // Dragonling entry with the same colour to exist at this point.
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypePrisoner, ColorEnum.Blue),
                                                 UriResourceDictionaryMainObjects[new ResourceIdentifier(objectTypeDragonling, ColorEnum.Blue)]);

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypePrisoner, ColorEnum.Green),
                                                 UriResourceDictionaryMainObjects[new ResourceIdentifier(objectTypeDragonling, ColorEnum.Green)]);

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypePrisoner, ColorEnum.Purple),
                                                 UriResourceDictionaryMainObjects[new ResourceIdentifier(objectTypeDragonling, ColorEnum.Purple)]);

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypePrisoner, ColorEnum.Red),
                                                 UriResourceDictionaryMainObjects[new ResourceIdentifier(objectTypeDragonling, ColorEnum.Red)]);

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypePrisoner, ColorEnum.Yellow),
                                                 UriResourceDictionaryMainObjects[new ResourceIdentifier(objectTypeDragonling, ColorEnum.Yellow)]);

            //door effect

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.EffectPrisonDoorOpen),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Prison/Effects/EffectDoor.prefab");

            //Captured Dragonlings

            var objectTypeCapturedDragonlings = ObjectTypeEnum.CapturedDragonling;

            // Captured dragonlings have their own prefabs with the same file names as the plain
            // Dragonling ones; only the CapturedDragonling folder tells them apart.
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeCapturedDragonlings, ColorEnum.Blue),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/CapturedDragonling/DragonlingBlue.prefab");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeCapturedDragonlings, ColorEnum.Green),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/CapturedDragonling/DragonlingGreen.prefab");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeCapturedDragonlings, ColorEnum.Purple),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/CapturedDragonling/DragonlingPurple.prefab");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeCapturedDragonlings, ColorEnum.Red),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/CapturedDragonling/DragonlingRed.prefab");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeCapturedDragonlings, ColorEnum.Yellow),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/CapturedDragonling/DragonlingYellow.prefab");
            //Leaping Dragons

            var objectTypeLeapingDragon = ObjectTypeEnum.LeapingDragon;

            // All five colours map to the same LeapingDragon.prefab, so GetUriResource returns one
            // path whatever the colour. The per-colour .jpg textures are kept separately in
            // LeapingDragonTextureNames. The colour must still be one of the five for the lookup
            // to succeed.
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeLeapingDragon, ColorEnum.Blue),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/LeapingDragons/LeapingDragon.prefab");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeLeapingDragon, ColorEnum.Green),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/LeapingDragons/LeapingDragon.prefab");
            
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeLeapingDragon, ColorEnum.Purple),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/LeapingDragons/LeapingDragon.prefab");
            
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeLeapingDragon, ColorEnum.Red),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/LeapingDragons/LeapingDragon.prefab");
            
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeLeapingDragon, ColorEnum.Yellow),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/LeapingDragons/LeapingDragon.prefab");

            //Lost Dragonlings

            var objectTypeLostDragonlings = ObjectTypeEnum.LostDragonling;

            // Lost dragonlings also copy the plain Dragonling paths, with the same ordering
            // requirement as the prisoner entries above.
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeLostDragonlings, ColorEnum.Blue),
                                                 UriResourceDictionaryMainObjects[new ResourceIdentifier(objectTypeDragonling, ColorEnum.Blue)]);

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeLostDragonlings, ColorEnum.Green),
                                                 UriResourceDictionaryMainObjects[new ResourceIdentifier(objectTypeDragonling, ColorEnum.Green)]);

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeLostDragonlings, ColorEnum.Purple),
                                                 UriResourceDictionaryMainObjects[new ResourceIdentifier(objectTypeDragonling, ColorEnum.Purple)]);

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeLostDragonlings, ColorEnum.Red),
                                                 UriResourceDictionaryMainObjects[new ResourceIdentifier(objectTypeDragonling, ColorEnum.Red)]);

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeLostDragonlings, ColorEnum.Yellow),
                                                 UriResourceDictionaryMainObjects[new ResourceIdentifier(objectTypeDragonling, ColorEnum.Yellow)]);

            //Mother Dragons 

            var objectTypeMotherDragonlings = ObjectTypeEnum.MotherDragonling;

            // Mother dragonling prefabs sit in the LostDragonling folder but are keyed under
            // MotherDragonling, with one prefab per colour.
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeMotherDragonlings, ColorEnum.Blue),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/LostDragonling/MotherDragonlingBlue.prefab");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeMotherDragonlings, ColorEnum.Green),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/LostDragonling/MotherDragonlingGreen.prefab");
            
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeMotherDragonlings, ColorEnum.Purple),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/LostDragonling/MotherDragonlingPurple.prefab");
            
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeMotherDragonlings, ColorEnum.Red),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/LostDragonling/MotherDragonlingRed.prefab");
            
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeMotherDragonlings, ColorEnum.Yellow),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/LostDragonling/MotherDragonlingYellow.prefab");
                
            //Selected particles

            var objectTypeSelectedParticles = ObjectTypeEnum.SelectedParticles;

            // Selection particles, one per colour, given as extensionless names.
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeSelectedParticles, ColorEnum.Blue),
                                                 "Prefabs/SelectedParticles/ParticleBlue");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeSelectedParticles, ColorEnum.Green),
                                                 "Prefabs/SelectedParticles/ParticleGreen");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeSelectedParticles, ColorEnum.Purple),
                                                 "Prefabs/SelectedParticles/ParticlePurple");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeSelectedParticles, ColorEnum.Red),
                                                 "Prefabs/SelectedParticles/ParticleRed");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(objectTypeSelectedParticles, ColorEnum.Yellow),
                                                 "Prefabs/SelectedParticles/ParticleYellow");

            //Fill Bar Gem Collected Particles

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.FillBarGemCollectedParticles),
                                                 "Prefabs/CollectedParticles/FillBarGemCollectedParticle");
            
            //Particles camera

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.ParticlesCamera),
                                                 "Prefabs/UI/GameScene/ParticlesCamera");

            //Moving popup

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.MovingPopup),
                                                 "Prefabs/UI/GameScene/MovingPopup/MovingPopup");

            //Fire

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.Fire),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Roaster/Fire.prefab");

            // The three fire stone views are separate object types, not an index. Their file names
            // contain a space, which must be kept exactly as written in the path.
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.FireStonesView1),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Roaster/Fire_stones 1.prefab");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.FireStonesView2),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Roaster/Fire_stones 2.prefab");

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.FireStonesView3),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Roaster/Fire_stones 3.prefab");

            //Volcano

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.Volcano),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Roaster/Volcano.prefab");

            //Emitter

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.Emitter),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Emitter/Emitter.prefab");

            //Moving Obstacle

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.MovingObstacle),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/MovingObstacle/MovingObstacle.prefab");

            //Egg
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.Egg),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/Egg/Egg.prefab");

            //EmptyBlock

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.EmptyBlock),
                                                 "Prefabs/GameObjects/EmptyBlock/EmptyBlock");
            //Empty cell
            
            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.EmptyCell),
                                                 "Assets/AdditionalAssets/GameObjects/Prefabs/EmptyCell/EmptyCell.prefab");

            //ScoreText

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.ScoreText),
                                                 "Prefabs/Score/ScoreText");

            //Objective Bonus

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.ObjectiveBonus),
                                                 "Prefabs/ObjectiveText/ObjectiveText");

            //MatchBonusText

            UriResourceDictionaryMainObjects.Add(new ResourceIdentifier(ObjectTypeEnum.MatchBonusText),
                                                 "Prefabs/MatchBonus/MatchBonusText");
        }

        /// <summary>
        /// Метод возвращает URI префаба, обрабатывая идентификатор
        /// </summary>
        /// <param name="resource">Ресурс, для которого возвращается путь</param>
        /// <returns>URI предгаба. Если пути нет, то возвращает null</returns>
        public static string GetUriResource(ResourceIdentifier resource)
        {
            // Does a ContainsKey check and then an indexer read, so a missing key returns null
            // instead of throwing KeyNotFoundException. If ResourceIdentifier is a reference type,
            // a null argument still throws ArgumentNullException from ContainsKey. For example,
            // (PowerUpBomb, Yellow) returns Prefabs/GameObjects/PowerUps/Bomb/BombYellow, while
            // (PowerUpBomb, Undefined) returns null.
            return UriResourceDictionaryMainObjects.ContainsKey(resource) ?
                       UriResourceDictionaryMainObjects[resource] :
                       null;
        }

        /// <summary>
        /// Most target icons end in Logo, but LostDragonlings uses lost_icon, so icon names cannot
        /// be derived from the enum names.
        /// </summary>
        private static void InitHudTargetIconNameDictionary()
        {
            HudTargetIconNames.Add(LevelTargetEnum.BossFight, "BossFightLogo");
            HudTargetIconNames.Add(LevelTargetEnum.DefeatDragons, "DefeatDragonsLogo");
            HudTargetIconNames.Add(LevelTargetEnum.Digging, "DiggingLogo");
            HudTargetIconNames.Add(LevelTargetEnum.FeedDragonlings, "FeedDragonlingsLogo");
            HudTargetIconNames.Add(LevelTargetEnum.FillBar, "FillBarLogo");
            HudTargetIconNames.Add(LevelTargetEnum.HatchDragonlingEggs, "HatchDragonlingEggsLogo");
            HudTargetIconNames.Add(LevelTargetEnum.Prison, "PrisonLogo");
            HudTargetIconNames.Add(LevelTargetEnum.Score, "ScoreLogo");
            HudTargetIconNames.Add(LevelTargetEnum.Collect, "CollectionLogo");
            HudTargetIconNames.Add(LevelTargetEnum.CapturedDragonling, "CaptureDragonlingLogo");
            HudTargetIconNames.Add(LevelTargetEnum.LostDragonlings, "lost_icon");
        }

        /// <summary>
        /// Sprite names that do not follow the enum names (Oak maps to FrameLeaves, Bat to
        /// FrameEvil), so each one must be read from this table. GetUriFrameAvatars answers the
        /// zero FramesType value before it reads this table, so any entry for that value here is
        /// never read.
        /// </summary>
        private static void InitUriFrameAvatars()
        {
            UriFrameAvatars.Add(FramesType.Ivy, "FrameIvy");
            UriFrameAvatars.Add(FramesType.Sea, "FrameSee");
            UriFrameAvatars.Add(FramesType.Dragon, "FrameDragon");
            UriFrameAvatars.Add(FramesType.Flame, "FrameFlame");
            UriFrameAvatars.Add(FramesType.Ice, "FrameIce");
            UriFrameAvatars.Add(FramesType.Oak, "FrameLeaves");
            UriFrameAvatars.Add(FramesType.OldWood, "FrameoldWooden");
            UriFrameAvatars.Add(FramesType.Fishes, "FrameFisher");

            UriFrameAvatars.Add(FramesType.Bat, "FrameEvil");
            UriFrameAvatars.Add(FramesType.Tropic, "FrameTopic");
            UriFrameAvatars.Add(FramesType.Horns, "FrameHorns");
            UriFrameAvatars.Add(FramesType.Maya, "FrameMaya");
            UriFrameAvatars.Add(FramesType.Egypt, "FrameEgypt");
        }

        /// <summary>
        /// Level numbers rise from 5 for Ivy to 400 for Egypt in the order added. From Oak onward
        /// each step is 40 (120, 160, 200 and so on up to 400); the earlier steps grow from 10 to
        /// 40.
        /// </summary>
        private static void InitLevelFrames()
        {
            LevelFrames.Add(FramesType.Ivy, 5);
            LevelFrames.Add(FramesType.Sea, 15);
            LevelFrames.Add(FramesType.Dragon, 30);
            LevelFrames.Add(FramesType.Flame, 50);
            LevelFrames.Add(FramesType.Ice, 80);
            LevelFrames.Add(FramesType.Oak, 120);
            LevelFrames.Add(FramesType.OldWood, 160);
            LevelFrames.Add(FramesType.Fishes, 200);

            LevelFrames.Add(FramesType.Bat, 240);
            LevelFrames.Add(FramesType.Tropic, 280);
            LevelFrames.Add(FramesType.Horns, 320);
            LevelFrames.Add(FramesType.Maya, 360);
            LevelFrames.Add(FramesType.Egypt, 400);
        }        

        /// <summary>
        /// The five crystal colours follow one naming pattern; the three power-up items use names
        /// outside that pattern.
        /// </summary>
        private static void InitCollectItemIconsNames()
        {
            CollectItemIconsNames.Add(CollectItemType.Red, "crystal_red");
            CollectItemIconsNames.Add(CollectItemType.Green, "crystal_green");
            CollectItemIconsNames.Add(CollectItemType.Blue, "crystal_blue");
            CollectItemIconsNames.Add(CollectItemType.Purple, "crystal_purple");
            CollectItemIconsNames.Add(CollectItemType.Yellow, "crystal_yellow");
            CollectItemIconsNames.Add(CollectItemType.Bomb, "rainbow");
            CollectItemIconsNames.Add(CollectItemType.Arrow, "Arrow");
            CollectItemIconsNames.Add(CollectItemType.Rainbow, "prism_boost");
        }

        public static string GetHudTargetIconName(LevelTargetEnum target)
        {
            // Returns null for a target not registered in InitHudTargetIconNameDictionary; for
            // example, LevelTargetEnum.Score gives ScoreLogo.
            return HudTargetIconNames.ContainsKey(target) ? HudTargetIconNames[target] : null;
        }

        /// <summary>
        /// Only eleven locations get a stone background. Chinese, Canyon, DarkForest, Vikings,
        /// Jungles, River, Village, Maya and Greek have none, so GetHudBackgroundSpriteName returns
        /// null for them and callers need a null check.
        /// </summary>
        private static void InitHudBackgroundSpriteNames()
        {
            HudBackgroundSpriteNames.Add(WorldLocationType.Air, "Stones_a_air");
            HudBackgroundSpriteNames.Add(WorldLocationType.Forest, "Stones_a_forest");
            HudBackgroundSpriteNames.Add(WorldLocationType.Lava, "Stones_a_lava");
            HudBackgroundSpriteNames.Add(WorldLocationType.Underground, "Stones_a_underground");
            HudBackgroundSpriteNames.Add(WorldLocationType.Water, "Stones_a_water");
            // Ice, North and Arabic reuse the water stones, and Swamp, Autumn and Farm reuse the
            // forest ones. A new location needs its own Add here or the getter returns null for
            // it.
            HudBackgroundSpriteNames.Add(WorldLocationType.Ice, "Stones_a_water");
            HudBackgroundSpriteNames.Add(WorldLocationType.Swamp, "Stones_a_forest");
            HudBackgroundSpriteNames.Add(WorldLocationType.Autumn, "Stones_a_forest");
            HudBackgroundSpriteNames.Add(WorldLocationType.North, "Stones_a_water");
            HudBackgroundSpriteNames.Add(WorldLocationType.Farm, "Stones_a_forest");
            HudBackgroundSpriteNames.Add(WorldLocationType.Arabic, "Stones_a_water");
        }

        public static string GetUriFrameAvatars(FramesType type)
        {
            // The zero value of FramesType is answered with the fixed name frame_avatar, so that
            // value never reaches the table and never gets null.
            if (type == default(FramesType))
                return "frame_avatar";
            // Every nonzero value goes through the table: Oak gives FrameLeaves, and an
            // unregistered value gives null.
            return UriFrameAvatars.ContainsKey(type) ? UriFrameAvatars[type] : null;
        }

        public static IDictionary<FramesType, int> GetFramesAvatars()
        {
            // Returns the live dictionary, not a copy, so anything a caller adds or removes
            // changes later GetLevelFrames results for all callers. A Dictionary's enumeration
            // order is not part of its contract, so a caller that needs frames in level order
            // should sort by value.
            return LevelFrames;
        }

        public static int GetLevelFrames(FramesType type)
        {
            // An unregistered frame gets int.MaxValue, which no lower level can meet in a check of
            // the form level >= threshold. For example, Flame gives 50, so such a check fails at
            // level 49 and passes at level 50.
            return LevelFrames.ContainsKey(type) ? LevelFrames[type] : int.MaxValue;
        }

        public static string GetHudBackgroundSpriteName(WorldLocationType locationType)
        {
            // Returns null for locations missing from InitHudBackgroundSpriteNames, such as
            // Canyon.
            return HudBackgroundSpriteNames.ContainsKey(locationType) ? HudBackgroundSpriteNames[locationType] : null;
        }

        public static string GetCollectItemIconName(CollectItemType itemType)
        {
            // Returns null for any CollectItemType outside the eight registered ones.
            return CollectItemIconsNames.ContainsKey(itemType) ? CollectItemIconsNames[itemType] : null;
        }

        /// <summary>
        /// Covers twenty locations, each mapped to one of five avatar sprites; for example, Vikings
        /// and Greek both give Dragon_avatar_ground. Because this table is wider than the stone
        /// background table, a location such as Canyon can have a dragon avatar but no stone
        /// background.
        /// </summary>
        private static void InitHudDragonSpriteNames()
        {
            HudDragonSpriteNames.Add(WorldLocationType.Air, "Dragon_avatar_air");
            HudDragonSpriteNames.Add(WorldLocationType.Forest, "Dragon_avatar_forest");
            HudDragonSpriteNames.Add(WorldLocationType.Lava, "Dragon_avatar_lava");
            HudDragonSpriteNames.Add(WorldLocationType.Underground, "Dragon_avatar_ground");
            HudDragonSpriteNames.Add(WorldLocationType.Water, "Dragon_avatar_water");
            HudDragonSpriteNames.Add(WorldLocationType.Ice, "Dragon_avatar_water");
            HudDragonSpriteNames.Add(WorldLocationType.Swamp, "Dragon_avatar_forest");
            HudDragonSpriteNames.Add(WorldLocationType.Autumn, "Dragon_avatar_forest");
            HudDragonSpriteNames.Add(WorldLocationType.North, "Dragon_avatar_water");
            HudDragonSpriteNames.Add(WorldLocationType.Farm, "Dragon_avatar_forest");
            HudDragonSpriteNames.Add(WorldLocationType.Arabic, "Dragon_avatar_water");
            HudDragonSpriteNames.Add(WorldLocationType.Chinese, "Dragon_avatar_water");
            HudDragonSpriteNames.Add(WorldLocationType.Canyon, "Dragon_avatar_ground");
            HudDragonSpriteNames.Add(WorldLocationType.DarkForest, "Dragon_avatar_water");
            HudDragonSpriteNames.Add(WorldLocationType.Vikings, "Dragon_avatar_ground");
            HudDragonSpriteNames.Add(WorldLocationType.Jungles, "Dragon_avatar_forest");
            HudDragonSpriteNames.Add(WorldLocationType.River, "Dragon_avatar_water");
            HudDragonSpriteNames.Add(WorldLocationType.Village, "Dragon_avatar_ground");
            HudDragonSpriteNames.Add(WorldLocationType.Maya, "Dragon_avatar_water");
            HudDragonSpriteNames.Add(WorldLocationType.Greek, "Dragon_avatar_ground");
        }

        public static string GetHudDragonSpriteName(WorldLocationType locationType)
        {
            // Returns a bare sprite name with no folder part, or null for an unregistered
            // location.
            return HudDragonSpriteNames.ContainsKey(locationType) ? HudDragonSpriteNames[locationType] : null;
        }

        /// <summary>
        /// All bar prefabs share the LevelTargetBars folder. Score maps to ScoresLevelTargetBar,
        /// with an added s, so file names cannot be built from the enum names.
        /// </summary>
        private static void InitHudTargetBarsDictionary()
        {
            UriHudTargetBars.Add(LevelTargetEnum.BossFight,
                                 "Prefabs/UI/GameScene/Hud/LevelTargetBars/BossFightLevelTargetBar");
            UriHudTargetBars.Add(LevelTargetEnum.DefeatDragons,
                                 "Prefabs/UI/GameScene/Hud/LevelTargetBars/DefeatDragonsLevelTargetBar");
            UriHudTargetBars.Add(LevelTargetEnum.Digging,
                                 "Prefabs/UI/GameScene/Hud/LevelTargetBars/DiggingLevelTargetBar");
            UriHudTargetBars.Add(LevelTargetEnum.FeedDragonlings,
                                 "Prefabs/UI/GameScene/Hud/LevelTargetBars/FeedDragonlingsLevelTargetBar");
            UriHudTargetBars.Add(LevelTargetEnum.FillBar,
                                 "Prefabs/UI/GameScene/Hud/LevelTargetBars/FillBarLevelTargetBar");
            UriHudTargetBars.Add(LevelTargetEnum.HatchDragonlingEggs,
                                 "Prefabs/UI/GameScene/Hud/LevelTargetBars/HatchDragonlingEggsLevelTargetBar");
            UriHudTargetBars.Add(LevelTargetEnum.Prison, "Prefabs/UI/GameScene/Hud/LevelTargetBars/PrisonLevelTargetBar");
            UriHudTargetBars.Add(LevelTargetEnum.Score, "Prefabs/UI/GameScene/Hud/LevelTargetBars/ScoresLevelTargetBar");
            UriHudTargetBars.Add(LevelTargetEnum.Collect,
                                 "Prefabs/UI/GameScene/Hud/LevelTargetBars/CollectLevelTargetBar");
            UriHudTargetBars.Add(LevelTargetEnum.CapturedDragonling,
                                 "Prefabs/UI/GameScene/Hud/LevelTargetBars/CapturedDragonlingsLevelTargetBar");
            UriHudTargetBars.Add(LevelTargetEnum.LostDragonlings,
                                 "Prefabs/UI/GameScene/Hud/LevelTargetBars/LostDragonlingsLevelTargetBar");
        }

        public static string GetHudTargetBarUri(LevelTargetEnum target)
        {
            // Returns null for an unregistered target. HudTargetIconNames holds the same keys, so
            // a target that gets a bar also gets an icon.
            return UriHudTargetBars.ContainsKey(target) ? UriHudTargetBars[target] : null;
        }

        /// <summary>
        /// Purple maps to a violet icon and Red to the unsuffixed Fill_bar_count. Undefined falls
        /// back to the blue icon, so GetFillBarIconName returns a name for Undefined rather than
        /// null.
        /// </summary>
        private static void InitFillBarIconNamesDictionary()
        {
            FillBarIconNames.Add(ColorEnum.Blue, "Fill_bar_count_blue");
            FillBarIconNames.Add(ColorEnum.Green, "Fill_bar_count_green");
            FillBarIconNames.Add(ColorEnum.Purple, "Fill_bar_count_violet");
            FillBarIconNames.Add(ColorEnum.Red, "Fill_bar_count");
            FillBarIconNames.Add(ColorEnum.Yellow, "Fill_bar_count_yellow");
            FillBarIconNames.Add(ColorEnum.Undefined, "Fill_bar_count_blue");
        }
        
        /// <summary>
        /// Gets the name of the fill bar icon by color
        /// </summary>
        /// <returns>Fill Bar Icon name path</returns>
        /// <param name="color">Color.</param>
        public static string GetFillBarIconName(ColorEnum color)
        {
            // Returns null only for a colour outside the six entries, since Undefined is
            // registered.
            return FillBarIconNames.ContainsKey(color) ? FillBarIconNames[color] : null;
        }

        /// <summary>
        /// Freeze maps to boostIce and Rain to boostStorm, so icon names are not derived from the
        /// enum names.
        /// </summary>
        private static void InitBoostIconNamesDictionary()
        {
            BoostIconNames.Add(BoostType.Arrow, "boostArrow");
            BoostIconNames.Add(BoostType.Bomb, "boostBomb");
            BoostIconNames.Add(BoostType.ClearDragon, "boostClearDragon");
            BoostIconNames.Add(BoostType.FeedDragonling, "boostFeed");
            BoostIconNames.Add(BoostType.OpenPrison, "boostOpenPrison");
            BoostIconNames.Add(BoostType.Prism, "boostPrism"); 
            BoostIconNames.Add(BoostType.Freeze, "boostIce"); 
            BoostIconNames.Add(BoostType.Rain, "boostStorm");  
        }
        
        /// <summary>
        /// Gets the name of the boost icon by type
        /// </summary>
        /// <returns>Boost Icon name path</returns>
        /// <param name="type">Type.</param>
        public static string GetBoostIconName(BoostType type)
        {
            // Returns null for a boost type with no icon entry.
            return BoostIconNames.ContainsKey(type) ? BoostIconNames[type] : null;
        }


        /// <summary>
        /// Uses the same eight BoostType keys as BoostIconNames, so each boost with an icon also
        /// has a description.
        /// </summary>
        private static void InitBoostDescriptionsDictionary()
        {
            BoostDescriptions.Add(BoostType.Arrow, "Place an Arrow anywhere on screen!");
            BoostDescriptions.Add(BoostType.Bomb, "Place a Bomb anywhere on screen!");
            BoostDescriptions.Add(BoostType.ClearDragon, "Defeat 1 Bad Dragon of your choice instantly!");
            BoostDescriptions.Add(BoostType.FeedDragonling, "Feed 1 Dragonling of your choice instantly!");
            BoostDescriptions.Add(BoostType.OpenPrison, "Open 1 Prison door of your choice instantly!");
            BoostDescriptions.Add(BoostType.Prism, "Place a Prism anywhere on screen!");
            BoostDescriptions.Add(BoostType.Freeze, "Add ice description");
            BoostDescriptions.Add(BoostType.Rain, "Add storm description");
        }
        
        /// <summary>
        /// Gets the boost description by type
        /// </summary>
        /// <returns>Boost description</returns>
        /// <param name="type">Type.</param>
        public static string GetBoostDescription(BoostType type)
        {
            // Returns null for an unregistered boost; a caller that displays the text must handle
            // that case.
            return BoostDescriptions.ContainsKey(type) ? BoostDescriptions[type] : null;
        }


        private static void InitHudPlayerAvatarSpriteNames()
        {
            HudPlayerAvatarSpriteNames.Add(PlayerGenderType.Male, "BoyAvatar");
            HudPlayerAvatarSpriteNames.Add(PlayerGenderType.Female, "GirlAvatar");
        }

        public static string GetHudPlayerAvatarSpriteName(PlayerGenderType gender)
        {
            // Returns null for any gender value other than Male and Female.
            return HudPlayerAvatarSpriteNames.ContainsKey(gender) ? HudPlayerAvatarSpriteNames[gender] : null;
        }

        /// <summary>
        /// Full .jpg paths for twenty locations. Ice uses Back_winter.jpg and Chinese uses
        /// Back_china.jpg, so file names cannot be derived from enum names.
        /// </summary>
        private static void InitGameBackgroundTextureNames()
        {
            GameBackgroundTextureNames.Add(WorldLocationType.Air, "Assets/AdditionalAssets/Backgrounds/GameScene/Back_air.jpg");
            GameBackgroundTextureNames.Add(WorldLocationType.Forest, "Assets/AdditionalAssets/Backgrounds/GameScene/Back_forest.jpg");
            GameBackgroundTextureNames.Add(WorldLocationType.Ice, "Assets/AdditionalAssets/Backgrounds/GameScene/Back_winter.jpg");
            GameBackgroundTextureNames.Add(WorldLocationType.Lava, "Assets/AdditionalAssets/Backgrounds/GameScene/Back_lava.jpg");
            GameBackgroundTextureNames.Add(WorldLocationType.Swamp, "Assets/AdditionalAssets/Backgrounds/GameScene/Back_swamp.jpg");
            GameBackgroundTextureNames.Add(WorldLocationType.Underground, "Assets/AdditionalAssets/Backgrounds/GameScene/Back_underground.jpg");
            GameBackgroundTextureNames.Add(WorldLocationType.Water, "Assets/AdditionalAssets/Backgrounds/GameScene/Back_water.jpg");
            
            GameBackgroundTextureNames.Add(WorldLocationType.Autumn, "Assets/AdditionalAssets/Backgrounds/GameScene/Back_autumn.jpg");

            GameBackgroundTextureNames.Add(WorldLocationType.North, "Assets/AdditionalAssets/Backgrounds/GameScene/Back_north.jpg");

            GameBackgroundTextureNames.Add(WorldLocationType.Farm, "Assets/AdditionalAssets/Backgrounds/GameScene/Back_farm.jpg");

            GameBackgroundTextureNames.Add(WorldLocationType.Arabic, "Assets/AdditionalAssets/Backgrounds/GameScene/Back_arabic.jpg");

            GameBackgroundTextureNames.Add(WorldLocationType.Chinese, "Assets/AdditionalAssets/Backgrounds/GameScene/Back_china.jpg");
            GameBackgroundTextureNames.Add(WorldLocationType.Canyon, "Assets/AdditionalAssets/Backgrounds/GameScene/Back_canyon.jpg");
            GameBackgroundTextureNames.Add(WorldLocationType.DarkForest, "Assets/AdditionalAssets/Backgrounds/GameScene/Back_dark_forest.jpg");
            GameBackgroundTextureNames.Add(WorldLocationType.Vikings, "Assets/AdditionalAssets/Backgrounds/GameScene/Back_vikings.jpg");
            GameBackgroundTextureNames.Add(WorldLocationType.Jungles, "Assets/AdditionalAssets/Backgrounds/GameScene/Back_jungles.jpg");
            GameBackgroundTextureNames.Add(WorldLocationType.River, "Assets/AdditionalAssets/Backgrounds/GameScene/Back_river.jpg");
            GameBackgroundTextureNames.Add(WorldLocationType.Village, "Assets/AdditionalAssets/Backgrounds/GameScene/Back_village.jpg");
            GameBackgroundTextureNames.Add(WorldLocationType.Greek, "Assets/AdditionalAssets/Backgrounds/GameScene/Back_greek.jpg");
            GameBackgroundTextureNames.Add(WorldLocationType.Maya, "Assets/AdditionalAssets/Backgrounds/GameScene/Back_greek.jpg");
        }

        public static string GetGameBackgroundTextureNames(WorldLocationType location)
        {
            // Returns a full asset path with extension, unlike the bare sprite names from the HUD
            // getters, or null for a location not registered above.
            return GameBackgroundTextureNames.ContainsKey(location) ? GameBackgroundTextureNames[location] : null;
        }


        private static void InitLeapingDragonTextureNames()
        {
            // Purple maps to the file with violet in its name, matching the violet naming used in
            // FillBarIconNames.
            LeapingDragonTextureNames.Add(ColorEnum.Red, "Assets/AdditionalAssets/GameObjects/Prefabs/LeapingDragons/Lip_Dragon_tex_red.jpg");
            LeapingDragonTextureNames.Add(ColorEnum.Green, "Assets/AdditionalAssets/GameObjects/Prefabs/LeapingDragons/Lip_Dragon_tex_green.jpg");
            LeapingDragonTextureNames.Add(ColorEnum.Blue, "Assets/AdditionalAssets/GameObjects/Prefabs/LeapingDragons/Lip_Dragon_tex_blue.jpg");
            LeapingDragonTextureNames.Add(ColorEnum.Yellow, "Assets/AdditionalAssets/GameObjects/Prefabs/LeapingDragons/Lip_Dragon_tex_yellow.jpg");
            LeapingDragonTextureNames.Add(ColorEnum.Purple, "Assets/AdditionalAssets/GameObjects/Prefabs/LeapingDragons/Lip_Dragon_tex_violet.jpg");
        }

        public static string GetLeapingDragonTextureNames(ColorEnum color)
        {
            // Returns null for Undefined and for any colour other than the five registered.
            return LeapingDragonTextureNames.ContainsKey(color) ? LeapingDragonTextureNames[color] : null;
        }

        private static void InitCurrencyIcons()
        {
            // Currency icon names, stored here as bare sprite names.
            CurrencyIcons.Add(Currency.XCoins, "x-coinsIcon");
            CurrencyIcons.Add(Currency.Gems, "gem_icon");
        }
    }
}
