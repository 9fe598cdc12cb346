/*
 * Maps each JoinToFbType value to a fixed lowercase text label through a switch.
 */
using UnityEngine;

namespace Assets.Scripts.PlatformServices
{
    public class JoinToFbHelper
    {
        public static string GetPlaceName(JoinToFbType joinPlace)
        {
            switch(joinPlace)
            {
                case JoinToFbType.InviteFriends: return "invite friends";
                case JoinToFbType.AskFriendsForEnergy: return "ask for energy";
                case JoinToFbType.FriendsPanel: return "friends panel";
                case JoinToFbType.FacebookMapButton: return "facebook map button";
                case JoinToFbType.SettingsPopup: return "settings popup";
                case JoinToFbType.SendEnergyMapButton: return "send energy map button";
                case JoinToFbType.MessagesMapButton: return "messages map button";

                // Any value not listed above, such as a new enum member or an out-of-range int
                // cast to the enum, returns "unknown" instead of throwing.
                default: return "unknown";
            }
        }
    }
}
