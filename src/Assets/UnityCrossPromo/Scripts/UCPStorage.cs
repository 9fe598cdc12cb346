/*
 * Keeps the raw JSON of the last actions response in PlayerPrefs and rebuilds actions from it on
 * startup. Assigning ActionsJson saves at once; Init reads the stored text back, splits its
 * actions into notice and time lists, gives the time actions to UCPTimer before starting it, and
 * passes the notices to UCPBinding.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.UnityCrossPromo.Actions;
using Assets.UnityCrossPromo.Scripts.Timer;

namespace Assets.UnityCrossPromo.Scripts {
	public class UCPStorage : MonoBehaviour {
		private const string UspStorageKey = "ucpActionStorage";

		private static UCPStorage	_instance;

		private string				_actionsJson;

		private List<UCPTimeAction> _timeActions 				= new List<UCPTimeAction>();
		private List<UCPAnnouncementAction> _announcementActions= new List<UCPAnnouncementAction>();

		/// <summary>
		/// The setter writes through to PlayerPrefs, so each assignment, such as a fresh actions
		/// response, is stored immediately.
		/// </summary>
		public string ActionsJson{
			set{
				_actionsJson 			= value;
				Save();
			}
			get{
				return _actionsJson;
			}
		}

		public static UCPStorage Instance{
			get{
				if(_instance == null){
					GameObject g 		= new GameObject("Singleton: UCPStorage");
					_instance 			= g.AddComponent(typeof(UCPStorage)) as UCPStorage;
				}

				return _instance;
			}
		}

		public void Init(){
			Load();
		}

		private void Awake(){
			if(_instance == null){
				_instance = this;
			} else {
				Destroy(gameObject);
			}

			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// A missing key and an empty stored string both count as no data, so Load does nothing.
		/// </summary>
		bool StorageDataAvailable(string key){
			if(PlayerPrefs.HasKey(key)){
				return !string.IsNullOrEmpty(PlayerPrefs.GetString(key));
			}
			return false;
		}

		/// <summary>
		/// Runs only through Init, not Awake; the timer gets its time actions before StartTimer is
		/// called.
		/// </summary>
		void Load(){
			if(StorageDataAvailable(UspStorageKey)){
				_actionsJson 				= PlayerPrefs.GetString(UspStorageKey);
				GetActions();
				UCPTimer.Instance.AddTimeAction(_timeActions.ToArray());
				UCPTimer.Instance.StartTimer();
				UCPBinding.SetAnnouncementActions(_announcementActions);
			}
		}

		/// <summary>
		/// Parses the same response/actions layout as the live reply and appends to the existing
		/// lists.
		/// </summary>
		private void GetActions(){
			
			// getting www response json data
			JSONObject json 				= new JSONObject(_actionsJson);
			JSONObject responseJSON 		= json.GetField("response");
			JSONObject actionsJSON 			= responseJSON.GetField("actions");

			for(int i=0; i<actionsJSON.Count; i++){

				JSONObject actionJSON					= actionsJSON[i];
				// Enum.Parse needs the type string to match an ActionType name exactly; parsed
				// types other than notice and time fall through the switch unused.
				UCPAction.ActionType actionType			= (UCPAction.ActionType)System.Enum.Parse(typeof(UCPAction.ActionType), actionJSON["type"].str);
				switch(actionType){
				case UCPAction.ActionType.notice:

					// creating announcement action
					UCPAnnouncementAction announcementAction 		= UCPAnnouncementAction.ActionFromJson(actionJSON);

					// adding action to the list
					_announcementActions.Add(announcementAction);
					break;

				case UCPAction.ActionType.time:

					// creating time action
					UCPTimeAction timeAction							= UCPTimeAction.ActionFromJson(actionJSON);
					
					// adding action to the list
					_timeActions.Add(timeAction);
					break;


				}
				
			}
		}

		public void Save(){
			PlayerPrefs.SetString(UspStorageKey, _actionsJson);
		}

	}
}
