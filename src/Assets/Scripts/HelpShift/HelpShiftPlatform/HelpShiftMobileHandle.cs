/*
 * Wraps the Helpshift SDK for mobile builds. The constructor installs the SDK with the keys from
 * HelpShiftConstants, sets the user's name and email, and uploads clustering metadata. Afterwards
 * it keeps the name and email in sync through UserStorage change events. The FAQ and conversation
 * screens are opened with ConfigMap, which by then carries the metadata entries and tags.
 */
using System.Collections;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Settings.Application;
using Assets.Scripts.Shared;

namespace Assets.Scripts.HelpShift.HelpShiftPlatform
{
	public class HelpShiftMobileHandle : AbstractHelpShift
	{
		private readonly Helpshift.HelpshiftSdk _help;

		public HelpShiftMobileHandle()
		{
			_help = Helpshift.HelpshiftSdk.getInstance();
            _help.install(HelpShiftConstants.API_KEY(), HelpShiftConstants.DOMAIN(), HelpShiftConstants.APP_ID());
		    _help.setNameAndEmail(UserStorage.Instance.UserName, UserStorage.Instance.UserEmail);
            // Resets ConfigMap before SetMetadata fills it. The dictionary Add calls there throw
            // on keys that are already present, so the metadata must go into an empty map.
            Init();
			SetMetadata();
		    UserStorage.Instance.UserNameChanged += changeUserData;
		    UserStorage.Instance.UserEmailChanged += changeUserData;
			}

		public override void ShowFAQs()
		{
			_help.showFAQs(ConfigMap);
		}

		public override void ShowConversation()
		{
			_help.showConversation(ConfigMap);
		}

		public override void SendRegistrationInFB()
		{
		}

		public override bool GetStateConversation()
		{
			return GetCountNewConversation() > 0;
		}

		public override int GetCountNewConversation()
		{
			int count = _help.getNotificationCount(false);
			return count;
		}

		public sealed override void SetMetadata()
		{ 
			// Collects tags for the user groups this player belongs to, and the list is stored
			// under hs-tags.
			var arrayList = new ArrayList();

			//***For clustering: used for detecting Paying Users.
			ConfigMap.Add("Paying user", UserStorage.Instance.MoneySpent.TotalValue);

			//*** For clustering: used for detecting Core Users.
			ConfigMap.Add("Сore user", AppSettings.Instance.LaunchCounter);

            //*** For clustering: used for detecting Users Total Session.
            ConfigMap.Add("User Total Session", UnitySingleton<ManagerUserTime>.Instance.GetUserPlayTimeFormat());

            //*** For clustering: used for detecting Users Devices Time.
            ConfigMap.Add("Device Timestamp", System.DateTime.UtcNow.ToLongTimeString());

            if (UserStorage.Instance.MoneySpent.TotalValue > 0)
			{
                arrayList.Add("paying user"); //clustering
            }

            // More than 15 launches counts as a core user, so the sixteenth launch is the first
            // one tagged.
            if (AppSettings.Instance.LaunchCounter > 15)
			{
				arrayList.Add("сore user"); //clustering
			}

            if (UnitySingleton<ManagerUserTime>.Instance.GetUserTotalSession())
            {
                arrayList.Add("total session"); //clustering
            }

            ConfigMap.Add("hs-tags", arrayList);

			// The whole map, plain values and tags together, is sent in one update.
			_help.updateMetaData(ConfigMap);
        }

        private void changeUserData()
        {
            _help.setNameAndEmail(UserStorage.Instance.UserName, UserStorage.Instance.UserEmail);
        }

        void OnDestroy()
        {
            UserStorage.Instance.UserNameChanged -= changeUserData;
            UserStorage.Instance.UserEmailChanged -= changeUserData;
            
		}
    }
}
