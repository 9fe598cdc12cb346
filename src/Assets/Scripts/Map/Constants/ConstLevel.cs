/*
 * Holds the shared constants, resource paths and static caches for the level map. It defines enums
 * for buttons, map objects and effects, numeric thresholds, offset tables for friend avatars and
 * UI buttons, and dictionaries mapping digits, level target types, buttons, effects and map
 * objects to Resources paths. The class has no methods. HelperLevel derives from it to reach the
 * protected members, resolves paths through the dictionaries and fills the static Material and
 * GameObject fields on first request. Those fields stay null until a helper call loads them.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.LevelTarget;
using Assets.Scripts.Progress.User;
using UnityEngine;

namespace Assets.Scripts.Map.Constants
{
	public class ConstLevel
	{
		/// <summary>
		/// Only ButtonFacebook, ButtonSettings and ButtonAdd have an entry in ButtonName, so only
		/// those three can be passed to HelperLevel.GetButtonName.
		/// </summary>
		public enum TypeButton
		{
			ButtonBack,
			ButtonDailyEvent,
			ButtonXCoins,
			ButtonFacebook,
			ButtonSettings,
			ButtonAdd,
			ButtonNoAds,
			ButtonGemAdd,
			ButtonCoinAdd,
			ButtonLevel,
			ButtonAvatar,
			ButtonAchievements,
			ButtonMessages,
			ButtonSendEnergy,
			ButtonInviteFriends,
			BackGround_noAds,
			BackGround_Ads,
			ButtonTransformationInfo,
			ThanformationNotificationSprite,
			ButtonSales,
			ButtonDeals,
			ButtonStar,
			ButtonFBCommunity,
			ButtonUnfoundHiddenTreasure,
			ButtonFoundHiddenTreasure,
			ButtonBag
		}

		/// <summary>
		/// Each value is a key of MapObjectBame, which gives the prefab path loaded by
		/// HelperLevel.CreateAvatarObject.
		/// </summary>
		public enum MapObject
		{
			UserAvatar,
			FriendAvatar,
			FrameAvatar,
		}

		/// <summary>
		/// Each value is a key of PathEffect; HelperLevel.InstantiateUiElement switches on it.
		/// </summary>
		public enum TypeEffect
		{
			IconGlow,
		}

		/// <summary>
		/// Returned by HelperLevel.GetLevelNumber when a level object's name cannot be parsed, so
		/// callers can tell it apart from any zero-based index.
		/// </summary>
		public const int NotFound = -1;
		/// <summary>
		/// Also used as the x of the second entry of AvatarFriendPositionRigth, which keeps that
		/// row at 60 between 50 and 70.
		/// </summary>
		public const float AvatarScale = 60f;
		public const float DelayForStartLevel = 0.5f;
		public const string AvatarName = "Av_";
		public const string LevelName = "lt_";
		public const string LevelNameDaily = "Level";
		public const string MapName = "Map_";
		public const string DefAvatarName = "frame_avatar";
		public const string LevelsName = "Levels";
		public const string CompassState = "compass_state";
		/// <summary>
		/// Divisor in HelperLevel.GetScale: a 4:3 screen (ratio 1.333) gives 1.333 / 0.75 ≈ 1.78.
		/// </summary>
		protected const float ScaleFactor = 0.75f;
		/// <summary>
		/// Joined with BoyTextureName or GirlTextureName to form the avatar texture path loaded by
		/// HelperLevel.LoadTextureAvatar.
		/// </summary>
		public const string TexturesPath = "Textures/UI/GameScene/HUD/";
		protected const string BoyTextureName = "icon_1";
		protected const string GirlTextureName = "icon_2";
		/// <summary>
		/// Prefix for the level target icon paths in PathMaterialsOpenIcon and
		/// PathMaterialsCloseIcon.
		/// </summary>
		private const string Path = "Materials/Map/Levels/";
		/// <summary>
		/// Prefix for the digit icon paths in the two PathMaterialsNumber dictionaries.
		/// </summary>
		private const string PathNumber = "Materials/Map/Numbers/";
		private const string UIprefabsPath = "Prefabs/Map/";

		/// <summary>
		/// Threshold in HelperLevel.GetAvatarPositions and GetAvatarSideToMove: levels below 3 skip
		/// the comparison with the previous level's position.
		/// </summary>
		public const int FirstLevelForLoadMap = 3;
		public const int FirstLevelForShowAdPopup = 12	;
		public const int NextLevelForShowAdPopup = 15;
		public const int FaceBookFrequencyShowPopup = 8;
		public const int FaceBookFirstLevelShowPopup = 14;

		/// <summary>
		/// Read once when the class is first initialised; later changes to the build settings do
		/// not reach it, but the field itself stays writable.
		/// </summary>
		public static bool TestMode = PlatformBuildSettings.Current.IsLevelsOpened;
		/// <summary>
		/// Static and not readonly, so any code can change the level count at run time.
		/// </summary>
		public static int LevelsCount = 340;
        /// <summary>
        /// Used as a string.Trim character set by HelperLevel.GetLevelNumber, so the characters
        /// 'l', 't' and '_' are stripped from both ends in any order, not as a fixed prefix.
        /// </summary>
        public static readonly char[] LevelCharName = new[] {'l', 't', '_'};
        /// <summary>
        /// Contains the characters of the "Av_" prefix and of the "(Clone)" suffix that Unity adds
        /// to instantiated object names; as a Trim set, order does not matter.
        /// </summary>
        public static readonly char[] AvatarCharName = new[] { 'A', 'v', '_', '(', 'C', 'l', 'o', 'n', 'e', ')'};

		/// <summary>
		/// Five offsets whose x grows by 10 per entry while z rises from -50 to -10;
		/// AvatarFriendPositionLeft mirrors it on x.
		/// </summary>
		protected static readonly Vector3[] AvatarFriendPositionRigth =
		{
			new Vector3(50, -50, -50),
			new Vector3(AvatarScale, -50, -40), 
			new Vector3(70, -50, -30),
			new Vector3(80, -50, -20),
			new Vector3(90, -50, -10)
		};

		protected static readonly Vector3[] AvatarFriendPositionLeft =
		{
			new Vector3(-50, -50, -50), 
			new Vector3(-60, -50, -40),
			new Vector3(-70, -50, -30),
			new Vector3(-80, -50, -20),
			new Vector3(-90, -50, -10)
		};

		/// <summary>
		/// Returned by HelperLevel.GetAvatarPositions for levels below FirstLevelForLoadMap; y is 0
		/// instead of -50 and x starts further out at 80.
		/// </summary>
		protected static readonly Vector3[] AvatarFriendPositionRigthSpike =
		{
			new Vector3(80, 0, -50),
			new Vector3(90, 0, -40),
			new Vector3(100, 0, -30),
			new Vector3(110, 0, -20),
			new Vector3(120, 0, -10)
		};
		/// <summary>
		/// Six positions, of which the first and third are identical; the variant without
		/// achievements holds five.
		/// </summary>
		public static readonly Vector3[] UIButtonPositionsNormal =
		{
			new Vector3(-225.6f,-14, 0),
			new Vector3(298, 8, 0),
			new Vector3(-225.6f,-14, 0),
			new Vector3(-119.99f,-31, 0),
			new Vector3(-320.3f,22, 0),
			new Vector3(179, -24, 0)
		};

		public static readonly Vector3[] UIButtonPositionsWithoutAchievements =
		{
			new Vector3(-181.2f, -24, 0),
			new Vector3(292.8f, 6, 0),
			new Vector3(-181.2f,-24, 0),
			new Vector3(175.3f, -24, 0),
			new Vector3(-295.9f, 6, 0)
		};

		/// <summary>
		/// Keyed by a single digit 0–9; the "_dis" assets are the closed-level variants. A key
		/// outside 0–9 throws KeyNotFoundException in HelperLevel.LoadMaterialIconNumber.
		/// </summary>
		protected static readonly IDictionary<int, string> PathMaterialsNumberCloseIcon = new Dictionary<int, string>
		{
			{0, PathNumber + "icon_number_0_dis"},
			{1, PathNumber + "icon_number_1_dis"},
			{2, PathNumber + "icon_number_2_dis"},
			{3, PathNumber + "icon_number_3_dis"},
			{4, PathNumber + "icon_number_4_dis"},
			{5, PathNumber + "icon_number_5_dis"},
			{6, PathNumber + "icon_number_6_dis"},
			{7, PathNumber + "icon_number_7_dis"},
			{8, PathNumber + "icon_number_8_dis"},
			{9, PathNumber + "icon_number_9_dis"}
		};

		protected static readonly IDictionary<int, string> PathMaterialsNumberOpenIcon = new Dictionary<int, string>
		{
			{0, PathNumber + "icon_number_0"},
			{1, PathNumber + "icon_number_1"},
			{2, PathNumber + "icon_number_2"},
			{3, PathNumber + "icon_number_3"},
			{4, PathNumber + "icon_number_4"},
			{5, PathNumber + "icon_number_5"},
			{6, PathNumber + "icon_number_6"},
			{7, PathNumber + "icon_number_7"},
			{8, PathNumber + "icon_number_8"},
			{9, PathNumber + "icon_number_9"}
		};

		/// <summary>
		/// Undefined reuses the capture icon path, so it shows the same asset as CapturedDragonling
		/// but is cached in its own field.
		/// </summary>
		protected static readonly IDictionary<LevelTargetEnum, string> PathMaterialsOpenIcon = new Dictionary<LevelTargetEnum, string>
		{
			{ LevelTargetEnum.BossFight, Path + "map_icon_boss"},
			{ LevelTargetEnum.CapturedDragonling, Path + "map_icon_capture"},
			{ LevelTargetEnum.Collect, Path + "map_icon_collect"},
			{ LevelTargetEnum.DefeatDragons, Path + "map_icon_dragon"},
			{ LevelTargetEnum.Digging, Path + "map_icon_dig"},
			{ LevelTargetEnum.FeedDragonlings, Path + "map_icon_feed"},
			{ LevelTargetEnum.FillBar, Path + "map_icon_fillbar"},
			{ LevelTargetEnum.HatchDragonlingEggs, Path + "map_icon_egg"},
			{ LevelTargetEnum.LostDragonlings, Path + "map_icon_mom"},
			{ LevelTargetEnum.Prison, Path + "map_icon_prison"},
			{ LevelTargetEnum.Undefined, Path + "map_icon_capture"}
		};
		protected static readonly IDictionary<LevelTargetEnum, string> PathMaterialsCloseIcon = new Dictionary<LevelTargetEnum, string>
		{
			{ LevelTargetEnum.BossFight, Path + "map_icon_boss_dis"},
			{ LevelTargetEnum.CapturedDragonling, Path + "map_icon_capture_dis"},
			{ LevelTargetEnum.Collect, Path + "map_icon_collect_dis"},
			{ LevelTargetEnum.DefeatDragons, Path + "map_icon_dragon_dis"},
			{ LevelTargetEnum.Digging, Path + "map_icon_dig_dis"},
			{ LevelTargetEnum.FeedDragonlings, Path + "map_icon_feed_dis"},
			{ LevelTargetEnum.FillBar, Path + "map_icon_fillbar_dis"},
			{ LevelTargetEnum.HatchDragonlingEggs, Path + "map_icon_egg_dis"},
			{ LevelTargetEnum.LostDragonlings, Path + "map_icon_mom_dis"},
			{ LevelTargetEnum.Prison, Path + "map_icon_prison_dis"},
			{ LevelTargetEnum.Undefined, Path + "map_icon_capture_dis"}
		};

		/// <summary>
		/// Holds only three of the TypeButton values; looking up any other throws
		/// KeyNotFoundException.
		/// </summary>
		protected static readonly IDictionary<TypeButton, string> ButtonName = new Dictionary<TypeButton, string>
		{
			{ TypeButton.ButtonFacebook, "ButtonFacebook" },
			{ TypeButton.ButtonSettings, "ButtonSettings" },
			{ TypeButton.ButtonAdd, "ButtonAdd" }
		};

		protected static readonly IDictionary<TypeEffect, string> PathEffect = new Dictionary<TypeEffect, string>
		{
			{ TypeEffect.IconGlow, UIprefabsPath + "Icon_Glow"}
		};

		/// <summary>
		/// Paths of prefabs that HelperLevel.CreateAvatarObject loads from Resources.
		/// </summary>
		protected static readonly IDictionary<MapObject, string> MapObjectBame = new Dictionary<MapObject, string>
		{
			{ MapObject.UserAvatar, UIprefabsPath + "AvatarOffline"},
			{ MapObject.FriendAvatar, UIprefabsPath + "AvatarOnline"},
			{ MapObject.FrameAvatar, UIprefabsPath + "AvatarFrame"}
		};

		//icon for open levels
		protected static Material OneClose;
		protected static Material TwoClose;
		protected static Material ThreeClose;
		protected static Material FourClose;
		protected static Material FiveClose;
		protected static Material SixClose;
		protected static Material SevenClose;
		protected static Material EightClose;
		protected static Material NineClose;
		protected static Material ZeroClose;

		//icon for close levels
		protected static Material OneOpen;
		protected static Material TwoOpen;
		protected static Material ThreeOpen;
		protected static Material FourOpen;
		protected static Material FiveOpen;
		protected static Material SixOpen;
		protected static Material SevenOpen;
		protected static Material EightOpen;
		protected static Material NineOpen;
		protected static Material ZeroOpen;


		/// <summary>
		/// Filled on first use by HelperLevel.LoadMaterialIconLevel when isOpened is true; the
		/// ...Disable fields below hold the closed variants.
		/// </summary>
		protected static Material IconFeedDragonlings;
		protected static Material IconFillBar;
		protected static Material IconDigging;
		protected static Material IconPrison;
		protected static Material IconUndefined;
		protected static Material IconBossFight;
		protected static Material IconCapturedDragonling;
		protected static Material IconCollect;
		protected static Material IconDefeatDragons;
		protected static Material IconHatchDragonlingEggs;
		protected static Material IconLostDragonlings;

		protected static Material IconFeedDragonlingsDisable;
		protected static Material IconFillBarDisable;
		protected static Material IconDiggingDisable;
		protected static Material IconPrisonDisable;
		protected static Material IconUndefinedDisable;
		protected static Material IconBossFightDisable;
		protected static Material IconCapturedDragonlingDisable;
		protected static Material IconCollectDisable;
		protected static Material IconDefeatDragonsDisable;
		protected static Material IconHatchDragonlingEggsDisable;
		protected static Material IconLostDragonlingsDisable;

		/// <summary>
		/// The single glow instance shared through HelperLevel.InstantiateUiElement; it is
		/// recreated when Unity reports it destroyed.
		/// </summary>
		protected static GameObject IconGlow;
	}
}
