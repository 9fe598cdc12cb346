/*
 * Loads and caches map resources and works out avatar and frame placement on the level map,
 * building on the paths and caches in ConstLevel. The icon loaders first resolve a Resources path
 * from a dictionary, then return the matching static field, loading and storing the asset only
 * while that field is null. The placement methods read MapManager's LevelPosition list and compare
 * a level's x with that of the level before it, choosing a left or right offset set from that
 * comparison. GetLevelNumber turns a level object's name into the zero-based index those methods
 * expect.
 */
using Assets.Scripts.Game.LevelTarget;
using Assets.Scripts.Map.Manager;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Map.Constants
{
    public class HelperLevel : ConstLevel
    {
        /// <summary>
        /// Example: number 7 with isOpened true resolves "Materials/Map/Numbers/icon_number_7" and
        /// caches it in SevenClose. Opened digits are stored in the ...Close fields and closed
        /// digits in the ...Open fields. The path lookup runs before the switch, so a number
        /// outside 0–9 throws KeyNotFoundException, and 0 reaches the default branch. If
        /// Resources.Load finds nothing, the field stays null and the next call tries to load
        /// again.
        /// </summary>
        public static Material LoadMaterialIconNumber(int number, bool isOpened)
        {
            var name = isOpened ? PathMaterialsNumberOpenIcon[number] : PathMaterialsNumberCloseIcon[number];
            switch (number)
            {
                case 1:
                    if (isOpened) return OneClose ?? (OneClose = Resources.Load(name) as Material);
                    return OneOpen ?? (OneOpen = Resources.Load(name) as Material);
                case 2:
                    if (isOpened) return TwoClose ?? (TwoClose = Resources.Load(name) as Material);
                    return TwoOpen ?? (TwoOpen = Resources.Load(name) as Material);
                case 3:
                    if (isOpened) return ThreeClose ?? (ThreeClose = Resources.Load(name) as Material);
                    return ThreeOpen ?? (ThreeOpen = Resources.Load(name) as Material);
                case 4:
                    if (isOpened) return FourClose ?? (FourClose = Resources.Load(name) as Material);
                    return FourOpen ?? (FourOpen = Resources.Load(name) as Material);
                case 5:
                    if (isOpened) return FiveClose ?? (FiveClose = Resources.Load(name) as Material);
                    return FiveOpen ?? (FiveOpen = Resources.Load(name) as Material);
                case 6:
                    if (isOpened) return SixClose ?? (SixClose = Resources.Load(name) as Material);
                    return SixOpen ?? (SixOpen = Resources.Load(name) as Material);
                case 7:
                    if (isOpened) return SevenClose ?? (SevenClose = Resources.Load(name) as Material);
                    return SevenOpen ?? (SevenOpen = Resources.Load(name) as Material);
                case 8:
                    if (isOpened) return EightClose ?? (EightClose = Resources.Load(name) as Material);
                    return EightOpen ?? (EightOpen = Resources.Load(name) as Material);
                case 9:
                    if (isOpened) return NineClose ?? (NineClose = Resources.Load(name) as Material);
                    return NineOpen ?? (NineOpen = Resources.Load(name) as Material);
                default:
                    if (isOpened) return ZeroClose ?? (ZeroClose = Resources.Load(name) as Material);
                    return ZeroOpen ?? (ZeroOpen = Resources.Load(name) as Material);
            }
        }

        /// <summary>
        /// The path is looked up before the switch, so a target type with no dictionary entry
        /// throws KeyNotFoundException instead of returning null from default. Opened and closed
        /// icons use separate fields, so each of the 22 materials is loaded at most once after it
        /// is found.
        /// </summary>
        public static Material LoadMaterialIconLevel(LevelTargetEnum typeLevelLevel, bool isOpened)
        {
            var name = isOpened ? PathMaterialsOpenIcon[typeLevelLevel] : PathMaterialsCloseIcon[typeLevelLevel];

            switch (typeLevelLevel)
            {
                case LevelTargetEnum.Prison:
                    if (isOpened) return IconPrison ?? (IconPrison = Resources.Load(name) as Material);
                    return IconPrisonDisable ?? (IconPrisonDisable = Resources.Load(name) as Material);
                case LevelTargetEnum.LostDragonlings:
                    if (isOpened) return IconLostDragonlings ?? (IconLostDragonlings = Resources.Load(name) as Material);
                    return IconLostDragonlingsDisable ?? (IconLostDragonlingsDisable = Resources.Load(name) as Material);
                case LevelTargetEnum.HatchDragonlingEggs:
                    if (isOpened) return IconHatchDragonlingEggs ?? (IconHatchDragonlingEggs = Resources.Load(name) as Material);
                    return IconHatchDragonlingEggsDisable ?? (IconHatchDragonlingEggsDisable = Resources.Load(name) as Material);
                case LevelTargetEnum.FeedDragonlings:
                    if (isOpened) return IconFeedDragonlings ?? (IconFeedDragonlings = Resources.Load(name) as Material);
                    return IconFeedDragonlingsDisable ?? (IconFeedDragonlingsDisable = Resources.Load(name) as Material);
                case LevelTargetEnum.FillBar:
                    if (isOpened) return IconFillBar ?? (IconFillBar = Resources.Load(name) as Material);
                    return IconFillBarDisable ?? (IconFillBarDisable = Resources.Load(name) as Material);
                case LevelTargetEnum.Digging:
                    if (isOpened) return IconDigging ?? (IconDigging = Resources.Load(name) as Material);
                    return IconDiggingDisable ?? (IconDiggingDisable = Resources.Load(name) as Material);
                case LevelTargetEnum.DefeatDragons:
                    if (isOpened) return IconDefeatDragons ?? (IconDefeatDragons = Resources.Load(name) as Material);
                    return IconDefeatDragonsDisable ?? (IconDefeatDragonsDisable = Resources.Load(name) as Material);
                case LevelTargetEnum.Collect:
                    if (isOpened) return IconCollect ?? (IconCollect = Resources.Load(name) as Material);
                    return IconCollectDisable ?? (IconCollectDisable = Resources.Load(name) as Material);
                case LevelTargetEnum.CapturedDragonling:
                    if (isOpened) return IconCapturedDragonling ?? (IconCapturedDragonling = Resources.Load(name) as Material);
                    return IconCapturedDragonlingDisable ?? (IconCapturedDragonlingDisable = Resources.Load(name) as Material);
                case LevelTargetEnum.BossFight:
                    if (isOpened) return IconBossFight ?? (IconBossFight = Resources.Load(name) as Material);
                    return IconBossFightDisable ?? (IconBossFightDisable = Resources.Load(name) as Material);
                case LevelTargetEnum.Undefined:
                    if (isOpened) return IconUndefined ?? (IconUndefined = Resources.Load(name) as Material);
                    return IconUndefinedDisable ?? (IconUndefinedDisable = Resources.Load(name) as Material);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Male picks icon_1 and every other gender value picks icon_2. Nothing is cached, so each
        /// call goes through Resources.Load.
        /// </summary>
        public static Texture LoadTextureAvatar(PlayerGenderType type)
        {
            Texture editorTexture = null;
            switch (type)
            {
                    case PlayerGenderType.Male:
                        editorTexture = Resources.Load<Texture>(TexturesPath + BoyTextureName);
                        break;
                    default:
                        editorTexture = Resources.Load<Texture>(TexturesPath + GirlTextureName);
                        break;
            }
            return editorTexture;
        }

        /// <summary>
        /// Returns the loaded prefab asset itself; no instance is created here.
        /// </summary>
        public static GameObject CreateAvatarObject(MapObject mapObject)
        {
            return Resources.Load(MapObjectBame[mapObject]) as GameObject;
        }

        public static GameObject InstantiateUiElement(TypeEffect prefabName)
        {
            switch (prefabName)
            {
                case TypeEffect.IconGlow:
                    // Instantiates on the first call, or when the previous one was destroyed. Later calls
                    // return that same object, so callers share one glow.
                    if (IconGlow == null) IconGlow = Object.Instantiate(Resources.Load(PathEffect[TypeEffect.IconGlow])) as GameObject;
                    return IconGlow;
            }
            // Reached for any TypeEffect value without a case, which makes the caller receive
            // null.
            return null;
        }

        public static string GetButtonName(TypeButton type)
        {
            // Throws KeyNotFoundException for any button outside the three in ButtonName.
            return ButtonName[type];
        }

        /// <summary>
        /// Strips 'l', 't' and '_' from both ends of the name and subtracts 1, so "lt_12" gives
        /// index 11. Any exception, including a null level or non-numeric text, is caught, logged,
        /// and turns into NotFound.
        /// </summary>
        public static int GetLevelNumber(Transform level)
        {
            try
            {
                return int.Parse(level.name.Trim(LevelCharName))-1;
            }
            catch
            {
                DebugLogger.Log("Problem parsing level number");
                return NotFound;
            }
        }

        public static float GetScale()
        {
            // Both sides are cast to float so that, for example, 1920/1080 gives 1.78 instead of
            // integer division's 1.
            var displayRatio = (float)Screen.width / (float)Screen.height;
            var scaleToFit = displayRatio / ConstLevel.ScaleFactor;
            
            return scaleToFit;
        }

        /// <summary>
        /// Returns the spike set for levels 0–2 without comparing positions. Otherwise, if level 5
        /// lies at a larger x than level 4, the right-hand offsets are returned and the left-hand
        /// set is returned in all other cases. The level must be a valid index into LevelPosition.
        /// </summary>
        public static Vector3[] GetAvatarPositions(int level)
        {
            var levelPosition = UnitySingleton<MapManager>.Instance.LevelPosition;
            if (level < FirstLevelForLoadMap)
            {
                return AvatarFriendPositionRigthSpike;
            }
            return levelPosition[level].x > levelPosition[level - 1].x ? AvatarFriendPositionRigth : AvatarFriendPositionLeft;
        }

        /// <summary>
        /// Picks the opposite side to GetAvatarPositions. It has no early-level guard, so level 0
        /// reads index -1 and throws.
        /// </summary>
        public static Vector3[] GetNewFramePositions(int level)
        {
            var levelPosition = UnitySingleton<MapManager>.Instance.LevelPosition;
            return levelPosition[level].x > levelPosition[level - 1].x ? AvatarFriendPositionLeft : AvatarFriendPositionRigth;
        }

        /// <summary>
        /// A step to the right returns (50, 50, 30); an equal or smaller x returns (-50, 50, 30).
        /// Level 0 would read index -1.
        /// </summary>
        public static Vector3 GetUnPublishFramePosition(int level)
        {
            Vector3 vectorLeft = new Vector3(50, 50, 30);
            Vector3 vectorRight = new Vector3(-50, 50, 30);

            var levelPosition = UnitySingleton<MapManager>.Instance.LevelPosition;
            return levelPosition[level].x > levelPosition[level - 1].x ? vectorLeft : vectorRight;
        }

        /// <summary>
        /// True for levels below FirstLevelForLoadMap, and otherwise only when the level lies
        /// strictly right of the previous one; equal x gives false.
        /// </summary>
        public static bool GetAvatarSideToMove(int level)
        {
            if (level < FirstLevelForLoadMap)
            {
                return true;
            }
            var levelPosition = UnitySingleton<MapManager>.Instance.LevelPosition;
            return levelPosition[level].x > levelPosition[level - 1].x;
        }
    }
}
