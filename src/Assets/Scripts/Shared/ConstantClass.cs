using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Configuration;

namespace Assets.Scripts.Shared
{
    /// <summary>
    /// Gem is zero; groups are implicitly numbered, and Undefined is last.
    /// </summary>
    public enum ObjectGroupEnum
    {
        /// <summary>
        /// Группа гемов - YELLOW, GREEN, BLUE, RED, PURPLE
        /// </summary>
        Gem = 0,
        /// <summary>
        /// Группа яиц дракончиков - EGG
        /// </summary>
        Egg,
        /// <summary>
        /// Группа дракончиков - DRAGONLING
        /// </summary>
        Dragonling,
        /// <summary>
        /// Группа Power Ups - те что создаются при построении матчей 4 и 5
        /// </summary>
        PowerUps,
        /// <summary>
        /// Группа препятствий - EmptyBlock, ObstacleDigging, Slime...
        /// </summary>
        Obstacle,
        /// <summary>
        /// Препятствия проходимы сквозь
        /// </summary>
        ObstacleMoveThrough,
        /// <summary>
        /// Дракон
        /// </summary>
        Dragon,
        /// <summary>
        /// Слайм
        /// </summary>
        Slime,
        /// <summary>
        /// Дверь темницы
        /// </summary>
        PrisonDoor,
        /// <summary>
        /// Пленник в темнице
        /// </summary>
        Prisoner,
        /// <summary>
        /// Захваченный дракончик
        /// </summary>
        CapturedDragonling,
        /// <summary>
        /// Дракончик мать (для FeedTheDragon по союзу)
        /// </summary>
        MotherDragonling,
        /// <summary>
        /// Потерявшийся дракончик для юнирекса
        /// </summary>
        LostDragonling,
        /// <summary>
        /// Дракон прыгающий между лучами
        /// </summary>
        LeapingDragon,
        /// <summary>
        /// Объекты производящие новые игровые объекты: капли огня, кислоты, слизи..
        /// </summary>
        Emitter,
        /// <summary>
        /// Движущиеся препятствия: камни, шипы и т.п.
        /// </summary>
        MovingObstacle,
        /// <summary>
        /// Неопределенная группа
        /// </summary>
        Undefined
    };

    /// <summary>
    /// The trailing comments give each member's implicit number, so inserting a member makes every
    /// later comment wrong.
    /// </summary>
    public enum ObjectTypeEnum
    {
        /// <summary>
        /// GemYellow through GemPurple span 0 to 4; this order is yellow, red, blue, green, purple,
        /// which ColorEnum repeats but CollectItemType does not.
        /// </summary>
        GemYellow = 0,                          // gem  "0"____________________________________________________________________________________________
        GemRed,                                 // gem  "1"
        GemBlue,                                // gem  "2"
        GemGreen,                               // gem  "3"
        GemPurple,                              // gem  "4"            
        Egg,                                    // egg  "5"____________________________________________________________________________________________
        Dragonling,                             // Drag "6"____________________________________________________________________________________________
        /// <summary>
        /// PowerUpBomb, Arrow and Prism are 7 to 9, and their explosion effects follow at 10 to 12
        /// in the same order.
        /// </summary>
        PowerUpBomb,                            // Bomb "7"     powerups
        PowerUpArrow,                           // Arr  "8"     powerups
        PowerUpPrism,                           // Pri  "9"     powerups
        EffectPowerUpBombExplosion,             // effe "10"    powerups
        EffectPowerUpArrowExplosion,            // effe "11"    powerups
        EffectPowerUpPrismExplosion,            // effe "12"    powerups
        EmptyBlock,                             // Empt "13"___________________________________________________________________________________________
        EmptyCell,                              // Empt "14"
        ObstacleDigging,                        // Obst "15"
        EffectDiggingDamage,                    // effe "16"
        EffectDiggingDestroy,                   // effe "17"
        Slime,                                  // Slim "18"____________________________________________________________________________________________
        SlimeExplosion,                         // Slim "19"
        SlimeReproduction,                      // Slim "20"
        Dragon,                                 // Drag "21"
        EffectDragonDamage,                     // effe "22"
        EffectDragonDestroy,                    // effe "23"
        LeapingDragon,                          // Drag "24"
        Boss,                                   // Boss "25"
        PrisonDoor,                             // Door "26" 
        Prisoner,                               // Pris "27" 
        EffectPrisonDoorOpen,                   // effe "28"... 
        CapturedDragonling,                     // Captu"29" 
        MotherDragonling,                       // Mothe"30" 
        LostDragonling,                         // Lost "31"
        Fire,                                   // Fire "32"
        FireStonesView1,                        // Fire "33"
        FireStonesView2,                        // Fire "34"
        FireStonesView3,                        // Fire "35"
        Volcano,                                // Volc "36"
        /// <summary>
        /// The trailing comment says Volc, but this member is Emitter.
        /// </summary>
        Emitter,                                // Volc "37"
        MovingObstacle,                         // Movi "38"
        SelectedParticles,                      // Part "39"____________________________________________________________________________________________
        FillBarGemCollectedParticles,           // Fi B "40"
        ParticlesCamera,                        // Part "41"
        MovingPopup,                            // "42"
        WinPopup,                               // "43"
        LosePopup,                              // "44"
        /// <summary>
        /// ScoreText is the default restrictionType of GetGameObjectByPosition, so renaming or
        /// renumbering it changes that lookup.
        /// </summary>
        ScoreText,                              // "45"
        ObjectiveBonus,                         // "46"
        MatchBonusText,                         // "47"
        /// <summary>
        /// Undefined is 48, one past the last commented member.
        /// </summary>
        Undefined
    };

    /// <summary>
    /// Members run from one quarter to four quarters, then cleared and removed, so the numeric
    /// order follows quarter count and not damage level.
    /// </summary>
    public enum StateTextureEnum
    {
        OneQuorter = 0,                         // creates diggin effect, 3rd state -> ObjectTypeEnum.Empty, 1 quorter left
        TwoQuorters,                            // 2 quorters left
        ThreeQuorters,                          // 3 quorters left
        FourQuorters,                           // 4 quorters left (no diggin effect)
        FreeFromTexture,                        // texture is cleared
        RemoveFromTrack                         // means object is destroyed
    };

    /// <summary>
    /// Empty is zero, so a default-initialized cell state reads as Empty.
    /// </summary>
    public enum CellStateEnum
    {
        Empty = 0,                              // there is no object or movable in this cell
        Movable,                                // there is an emement like Gem, Capsule etc. in this cell
        Obstacle,                               // there is an obstacle in this cell
        ObstacleMoveThrough,                    // there is an obstacle move though in this cell
        /// <summary>
        /// Busy marks a cell with an object moving out of it or into it, which sets it apart from
        /// Obstacle.
        /// </summary>
        Busy,                                   // there is an obstacle in this cell that moving to another place or move into this cell
        Locked,                                 // there is an "unreal" element in this cell
        OutOfGrid,                              // cell is out of field Grid
        Emitter,                                // there is an emitter in this cell
        Undefined
    };

    /// <summary>
    /// This enum defines if objects is under vertical motion (bounce, gravity) or
    /// under horizontal motion (adding, removing etc)
    /// </summary>
    public enum MovementCharacterEnum
    {
        /// <summary>
        /// Object will move itself if cell bottom cell is empty. Object should pass bottom position as well. Set below objects moves are being considered.
        /// </summary>
        AutoSearchAtBottomMove = 0,
        /// <summary>
        /// Object will move itself if cell bottom cell is empty. Object should pass bottom position as well.
        /// </summary>
        Classic,
        /// <summary>
        /// Object will move itself step by step only with existing point track list. It can be called by alternative IMovable call method (Object as IMocable.MoveToPosition(...)).
        /// Collection of method bundle MoveToPosition should be called anyway to send correct point to Grid. This call is ignored when TrackList is defined.
        /// IMovable parameter - MovementCharacter should be setted to CharacterMovingEnum.OwnTrack type.
        /// </summary>
        OwnTrack,
        /// <summary>
        /// Object will move itself by classic integer track list, containing specific amount of elements.
        /// Flash movement is done between to elements of list by fractional positions calculations.
        /// </summary>
        FlashSystemHorizont,
        /// <summary>
        /// Object will move itself by classic integer track list, containing specific amount of elements.
        /// Flash movement is done between to elements of list by fractional positions calculations.
        /// </summary>
        FlashSystemVertical,
        /// <summary>
        /// Object will move itself by classic integer track list, containing specific amount of elements.
        /// Multiple particles will be generated - the same amount as elements in list (step of 1 per each).
        /// Particles will be removed when the hit target. Volume of particles is depended on distance between to element: lesser length - greater particles volume.
        /// </summary>
        FlashSystemMultipleParticles,
        /// <summary>
        /// Object will move itself by classic integer track list, containing two elements.
        /// One particle will be generated - it will be removed when the hit target. Volume of particles is depended on distance between to element:
        /// lesser length - greater particles volume (local ps of CPS).
        /// </summary>
        FlashSystemSingleParticle,
        /// <summary>
        /// Object will move itself by classic integer track list, containing two elements.
        /// One particle will be generated at random place and burn at the target point - it will be removed when the hit target.
        /// </summary>
        FlashSystemAppearingParticle,
        /// <summary>
        /// Object will stay at its place
        /// </summary>
        NoMovement
    };

    /// <summary>
    /// The first five flags follow the same yellow, red, blue, green, purple order as the gem
    /// types.
    /// </summary>
    public enum GameFeatureTypeEnum
    {
        IsWithGemYellow = 0,
        IsWithGemRed,
        IsWithGemBlue,
        IsWithGemGreen,
        IsWithGemPurple,
        IsWithEgg,
        IsWithDragonling,
        IsWithDragon,
        IsWithEmptyBlock,
        IsWithEmptyCell,
        IsWithObstacleDigging,
        IsWithScoreText,
        IsWithBoss,
        IsWithSlime,
        IsWithPrisonDoor,
        /// <summary>
        /// The flag is named Rocket while the matching object type is PowerUpArrow, and it comes
        /// before Bomb instead of after it.
        /// </summary>
        IsWithPowerUpRocket,
        IsWithPowerUpBomb,
        IsWithPowerUpPrism,
        IsWithCapturedDragonling,
        IsWithMotherDragonling,
        IsWithLostDragonling,
        IsWithFire,
        IsWithVolcano,
        IsWithLeapingDragon,
        IsWithEmitter,
        IsWithMovingObstacle,
        Undefined
    };

    /// <summary>
    /// IcedHumanoids is pinned to 8, which equals its implicit value after DropItem at 7; the pin
    /// fixes the numbers of everything that follows.
    /// </summary>
    public enum GamePlayMode
    {
        ScoreSimple = 0,
        ScoreWithObstacles,
        ScoreWithEmpties,
        DiggingSimple,
        DiggingWithCollapse,
        Digging1,
        MixedFillTheBar,
        DropItem,
        IcedHumanoids = 8,
        CustomHard,
        FeedDragon,
        Boss,
        Slime
    }

    /// <summary>
    /// PowerUps is zero; the combo modes are named by the two power-ups they pair.
    /// </summary>
    public enum GamePlayActMode
    {
        PowerUps = 0,
        PowerUpsComboDoubleArrows,
        PowerUpsComboArrowBomb,
        PowerUpsComboBombPrism,
        PowerUpsComboDoubleBombs,
        PowerUpsComboArrowPrism,
        PowerUpsComboDoublePrisms,
        Undefined
    };

    /// <summary>
    /// Same order as the gem types: Yellow is 0 and Purple is 4.
    /// </summary>
    public enum ColorEnum
    {
        Yellow = 0,
        Red,
        Blue,
        Green,
        Purple,
        Undefined
    }

    public enum CharacterCallMoving
    {
        External,
        Internal
    }

    public enum DataProviderMode
    {
        Standard = 0,
        Digging
    }

    /// <summary>
    /// MouseLeftButtonPressed is zero, so a default-initialized state reads as pressed rather than
    /// Normal.
    /// </summary>
    public enum MouseStateEnum
    {
        MouseLeftButtonPressed,
        Normal
    };

    /// <summary>
    /// The four planes come first from 0 to 3, then the four corners from 4 to 7.
    /// </summary>
    public enum BounceCharacterEnum
    {
        PlaneAtRight = 0,
        PlaneAtTop,
        PlaneAtLeft,
        PlaneAtBottom,
        CornerRightTop,
        CornerLeftTop,
        CornerLeftBottom,
        CornerRightBottom,
        Undefined
    }

    /// <summary>
    /// CellUpdates is zero and is the default update mode.
    /// </summary>
    public enum UpdateModeEnum
    {
        CellUpdates = 0,
        ObjectStorage
    }

    /// <summary>
    /// These are constant message texts; the text is the string content itself, so changing a
    /// wording changes what is shown or logged.
    /// </summary>
    public static class ErrorMessages
    {
        public const string ErrorIEffectIsNull = "IEffect implementation class is not setted";
        public const string ErrorCanNotFindTextureUrl = "Van not find Url for detected ObjectTypeEnum and Color";
        public const string ErrorGameObjectNull = "Game Object is NULL";
        public const string ErrorInitGrid = "At first it requires to init Grid by InitInstance static method.";
        public const string ErrorInitGameManager = "At first it requires to init GameManager by InitInstance static method.";
        public const string ErrorInitObjectsStorage = "At first it requires to init ObjectStorage by InitInstance static method.";
        public const string ErrorInitKernel = "At first it requires to init Kernel by InitInstance static method.";
        public const string ErrorCellStatusDetection = "Can not detect correct status of Cell within Grid";
        public const string ErrorTwoObjectsInTheSamePlace = "Two objects are in the same Position in Grid";
        public const string ErrorNoObjectInMovableCell = "Cell is in Movable state, but Game Object is NULL";
        public const string ErrorCollapseWasAddedAlready = "Collapse was added already";
        public const string ErrorMixFillBarWasAddedAlready = "Mix fill bar was added already";
        public const string ErrorInitGameGUIManager = "At first it requires to init GameGUIManager by InitInstance static method.";
        public const string ErrorInitMainMenuGUIManager = "At first it requires to init MainMenuGUIManager by InitInstance static method.";
        public const string ErrorInitMainMenuManager = "At first it requires to init MainMenuGManager by InitInstance static method.";
        public const string ErrorCallNotImplementedFeatures = "Calling not implemented features";
        public const string ErrorInitSoundManager = "At first it requires to init SoundManager by InitInstance static method.";
        public const string ErrorPointOutOfGrid = "Point out of Grid";
        public const string ErrorPreEndPointNotDefined = "Pre end point of tracked points list (pre FlashEndPoint) is not defined";
        public const string ErrorCanNotFindWorker = "Can not find Worker in repository";
        public const string ErrorCanNotFindKeyInPool = "Can not find key in PoolManager";
        public const string ErrorCallFlashMovableInNonRightContext = "Call FlashMovable as IMovable in non right context";
        public const string ErrorCanNotFindKeyInConfiguratorForFlash = "Can not find key for appropriate FlashConfiguration";
        public const string ErrorCanNotFindKeyInWorkersRepository = "Can not find key in Workers Repository";
        public const string ErrorFillGridEnumeratorNotDefined = "Fill Grid IEnumerator is not defined in DataProvider class";
        public const string ErrorNoProbabilityDataInDataProvider = "No Probability Data for some ObjectTypeEnum";
        public const string ErrorAnimatedPlayerObjectIsNull = "Animated Player Object Is Null - not initialized";
        public const string ErrorGetPowerUpConstant = "Attempt to get constant value for PowerUp creation by non PowerUp Object Type";
        public const string ErrorCanNotDetectPostWorker = "Can not detect Post Worker";
        public const string ErrorNoActiveWorkerForPostCommand = "Error No Active Worker For Post Command";
        public const string ErrorNoPseudoTrackedObjects = "Error No Pseudo Tracked Pbjects";
        public const string ErrorNoCorrectPointForPostCommands = "Error No correct PowerUp Point for Post Commands";
    }

    /// <summary>
    /// Normal is zero, and the states move forward from Destroying to Destroyed.
    /// </summary>
    public enum GameObjectState
    {
        Normal = 0,
        Destroying,
        Destroyed
    };

    /// <summary>
    /// The area starts at StartPositionX and StartPositionY and spans RangeX by RangeY cells; the
    /// fields are mutable and default to zero.
    /// </summary>
    public struct GridArea
    {
        public int RangeX;
        public int RangeY;
        public int StartPositionX;
        public int StartPositionY;
    }
}
