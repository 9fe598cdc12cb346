/*
 * Binds map clicks to handlers. During Awake, InitUIHandlers scans this object's colliders by name
 * and fills the inherited Commands table, and ContainerLevel later routes each click's Info string
 * to the matching ActionClickOnMap. Level colliders pass a zero-based level, avatar icons pass the
 * number in their parent's name, and map backgrounds and fixed buttons call parameterless
 * handlers. Subclasses supply what each handler does; a click only reaches one if the collider's
 * name matches a key built here.
 */
using System.Linq;
using Assets.Scripts.Map.Interface;
using UnityEngine;
using Assets.Scripts.Map.Camera;
using Assets.Scripts.Map.Classes;
using Assets.Scripts.Map.Constants;
using Assets.Scripts.GUI;
using Assets.Scripts.GUI.Managers;
using Assets.Scripts.Map.Manager;
using Assets.Scripts.Progress.Levels;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Map.Class
{
    public abstract class TouchManager : ContainerLevel, ITouch
    {
        #region Fields
        
        /// <summary>
        /// The scene's UIScroll, looked up once in InitUIHandlers; it stays null if the scene has
        /// none.
        /// </summary>
        protected UIScroll scroll; 

        #endregion

        #region Abstract methods

        public abstract void TouchLevel(int level);
        public abstract void TouchSettings();
        public abstract void TouchFacebook();
        public abstract void TouchXCoins();
        public abstract void ButtonDailyEvent();
        public abstract void ButtonUnfoundHiddenTreasure();
        public abstract void ButtonFoundHiddenTreasure();
        public abstract void TouchAdd();
        public abstract void TouchNoAds();
        public abstract void TouchAvatar(int level);
        public abstract void ButtonGemAdd();
        public abstract void TouchOther();
        public abstract void TouchMap();
        public abstract void ButtonCoinAdd();
        public abstract void ButtonSendEnergy();
        public abstract void ButtonMessages();
        public abstract void ButtonInviteFriends();
        public abstract void ButtonDeals();
        public abstract void ButtonSales();
        public abstract void TouchTransformationInfo();
        public abstract void TouchAchievements();
        public abstract void ButtonStar();
        public abstract void ButtonFBCommunity();
        public abstract void ButtonNoAds();
        public abstract void ButtonBag();

        #endregion

        #region Unity methods

        #region InitUIHandlers

        /// <summary>
        /// Runs from ContainerLevel.Awake, before Start attaches click raisers, so the table is
        /// complete before any click can arrive. Colliders on inactive objects are not returned by
        /// GetComponentsInChildren here, so they get no entry.
        /// </summary>
        protected override void InitUIHandlers()
        {
            scroll = FindObjectOfType<UIScroll>();

            var levelBoxes = GetComponentsByTypeAndNamePart<BoxCollider>(gameObject, "lt_");
            foreach (var b in levelBoxes)
            {
                // The name is stripped of ConstLevel.LevelCharName at both ends, parsed and made
                // zero-based: a name reduced to "7" calls TouchLevel(6). Leftover non-digits make
                // int.Parse throw, and a repeated name makes Add throw.
                Commands.Add(b.name, new ActionClickOnMap(TouchLevel, int.Parse(b.name.Trim(ConstLevel.LevelCharName)) - 1));
            }
            var mapBoxes = GetComponentsByTypeAndNamePart<BoxCollider>(gameObject, "Map_");
            foreach (var b in mapBoxes)
            {
                // Map colliders carry no level; every one calls TouchMap.
                Commands.Add(b.name, new ActionClickOnMap(TouchMap));
            }
            // Any collider whose name contains "Icon" counts as an avatar, and the indexer also
            // replaces a level or map entry with the same name.
            var avatarBoxes = GetComponentsByTypeAndNamePart<BoxCollider>(gameObject, "Icon");
            foreach (var b in avatarBoxes)
            {
                // Each avatar is keyed by its collider name; avatars sharing a name keep the last
                // one found. The level comes from the parent's name, not from a
                // zero-based index.
                Commands[b.name] =
                    new ActionClickOnMap(TouchAvatar,
                        int.Parse(b.transform.parent.name.Trim(ConstLevel.AvatarCharName)));
            }
            // The fixed buttons are keyed by TypeButton enum names and added after the scans, so a
            // scanned collider that already holds one of these names makes Add throw and stops the
            // setup.
            Commands.Add(ConstLevel.TypeButton.ButtonSettings.ToString(), new ActionClickOnMap(TouchSettings));
            Commands.Add(ConstLevel.TypeButton.ButtonFacebook.ToString(), new ActionClickOnMap(TouchFacebook));
            Commands.Add(ConstLevel.TypeButton.ButtonXCoins.ToString(), new ActionClickOnMap(TouchXCoins));

            Commands.Add(ConstLevel.TypeButton.ButtonDailyEvent.ToString(),new ActionClickOnMap(ButtonDailyEvent));
            Commands.Add(ConstLevel.TypeButton.ButtonUnfoundHiddenTreasure.ToString(),new ActionClickOnMap(ButtonUnfoundHiddenTreasure));

            Commands.Add(ConstLevel.TypeButton.ButtonFoundHiddenTreasure.ToString(), new ActionClickOnMap(ButtonFoundHiddenTreasure));
            Commands.Add(ConstLevel.TypeButton.ButtonTransformationInfo.ToString(), new ActionClickOnMap(TouchTransformationInfo));
            // Two keys share a handler here: the transformation notification sprite opens the same
            // info as its button, and both ad background variants below call TouchOther.
            Commands.Add(ConstLevel.TypeButton.ThanformationNotificationSprite.ToString(), new ActionClickOnMap(TouchTransformationInfo));
            Commands.Add(ConstLevel.TypeButton.ButtonAdd.ToString(), new ActionClickOnMap(TouchAdd));
            Commands.Add(ConstLevel.TypeButton.ButtonGemAdd.ToString(), new ActionClickOnMap(ButtonGemAdd));
            Commands.Add(ConstLevel.TypeButton.ButtonAchievements.ToString(), new ActionClickOnMap(TouchAchievements));
            Commands.Add(ConstLevel.TypeButton.ButtonSendEnergy.ToString(), new ActionClickOnMap(ButtonSendEnergy));
            Commands.Add(ConstLevel.TypeButton.ButtonMessages.ToString(), new ActionClickOnMap(ButtonMessages));
            Commands.Add(ConstLevel.TypeButton.ButtonInviteFriends.ToString(), new ActionClickOnMap(ButtonInviteFriends));
            Commands.Add(ConstLevel.TypeButton.ButtonCoinAdd.ToString(), new ActionClickOnMap(ButtonCoinAdd));
            Commands.Add(ConstLevel.TypeButton.BackGround_Ads.ToString(), new ActionClickOnMap(TouchOther));
            Commands.Add(ConstLevel.TypeButton.BackGround_noAds.ToString(), new ActionClickOnMap(TouchOther));
            Commands.Add(ConstLevel.TypeButton.ButtonSales.ToString(), new ActionClickOnMap(ButtonSales));
            Commands.Add(ConstLevel.TypeButton.ButtonDeals.ToString(), new ActionClickOnMap(ButtonDeals));
            Commands.Add(ConstLevel.TypeButton.ButtonStar.ToString(), new ActionClickOnMap(ButtonStar));
            Commands.Add(ConstLevel.TypeButton.ButtonFBCommunity.ToString(), new ActionClickOnMap(ButtonFBCommunity));
            Commands.Add(ConstLevel.TypeButton.ButtonNoAds.ToString(), new ActionClickOnMap(ButtonNoAds));
            Commands.Add(ConstLevel.TypeButton.ButtonBag.ToString(), new ActionClickOnMap(ButtonBag));
            
        }
        #endregion InitUIHandlers

        /// <summary>
        /// Matches by case-sensitive substring, so "lt_" picks any name that merely contains it,
        /// and the search includes obj itself.
        /// </summary>
        private static T[] GetComponentsByTypeAndNamePart<T>(GameObject obj, string namepart)
            where T : Component
        {
            return obj.GetComponentsInChildren<T>().Where(s => s.name.Contains(namepart)).ToArray();
        }


        #endregion Unity methods
    }
}
