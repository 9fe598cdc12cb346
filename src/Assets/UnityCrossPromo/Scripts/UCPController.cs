using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Shared;
using Assets.UnityCrossPromo.Scripts.Manager;
using Assets.UnityCrossPromo.Scripts.Button;
using Assets.UnityCrossPromo.Scripts.Parameters;
using Assets.UnityCrossPromo.Actions;
using Assets.UnityCrossPromo.Scripts.Timer;
using Assets.UnityCrossPromo.Scripts.Log;

namespace Assets.UnityCrossPromo.Scripts
{	
	public class UCPController : MonoBehaviour{

		// command keys
		public const string GET_LOYALTY_KEY												= "xsf.crosspromo.events.input.GetLoyalty";
		public const string GET_ACTIONS_KEY												= "xsf.crosspromo.events.input.GetActions";
		public const string READ_ACTION_KEY												= "xsf.crosspromo.events.input.ReadAction";
		public const string CHANGE_LOYALTY_KEY											= "xsf.crosspromo.events.input.ChangeLoyalty";
		public const string LEVEL_COMPLETE_KEY											= "xsf.crosspromo.events.input.LevelComplete";
		public const string MULTIPLE_LEVEL_COMPLETE_KEY									= "xsf.crosspromo.events.input.MultipleLevelComplete";
		public const string MERGE_PROFILE_KEY											= "xsf.crosspromo.events.input.MergeProfile";

		// www headers
		public const string COOKIE_HEADER												= "COOKIE";

		// www response json keys
		public const string RC_KEY														= "rc";
		public const string RESPONSE_KEY												= "response";
		public const string LOYALTY_KEY													= "loyalty";
		public const string ACTIONS_KEY													= "actions";
		public const string BUTTONS_KEY													= "window_actions";
		public const string TYPE_KEY													= "type";
		public const string LOYALTY_DELTA_KEY											= "loyalty_delta";
		public const string MSG_KEY														= "msg";

		// delegates
		public delegate void UCPControllerEmptyDelegate();
		public delegate void UCPControllerNumberDelegate(int number);
		public delegate void UCPControllerLoyaltyDelegate(int number, int uncheckedLoyalty);
		public delegate void UCPControllerActionsDelegate(UCPAction[] actions);
		public delegate void UCPControllerActionDelegate(UCPAction action);
		public delegate void UCPControllerMessageDelegate(string message);
		public delegate void UCPControllerMessageNumberDelegate(string message,float number);

        public System.Action<UCPAnnouncementAction[]> UCPControllerActionsReceived;
        public System.Action<UCPButton[]> UCPControllerButtonsReceived;

		public event UCPControllerEmptyDelegate UnknownPlatform;
		public event UCPControllerLoyaltyDelegate LoyaltySuccess;
		public event UCPControllerActionsDelegate ActionsGot;
		public event UCPControllerActionDelegate ActionGot;
		public event UCPControllerMessageDelegate ActionsRead;
		public event UCPControllerMessageNumberDelegate LevelCompleted;
		public event UCPControllerMessageDelegate ProfileMerged;
		public event UCPControllerMessageDelegate CrosspromoRequestRcNotZero;
		public event UCPControllerMessageDelegate CrosspromoRequestFailed;

		private static UCPController _instance;	

		[SerializeField]
		private string _host;

		private string _sid;

		[SerializeField]
		private MarketType _marketType;

		private string _token;

		private int _unchekedLoyalty;

		private List<UCPTimeAction> _timeActions									= new List<UCPTimeAction>();

		private List<UCPAnnouncementAction> _announcementActions					= new List<UCPAnnouncementAction>();

		private List<UCPButton> _ucpButtons											= new List<UCPButton>();

		private List<string> _bannersID												= new List<string>();

		public const string UNCHECKEDLOYALTY										= "UnchekedLoyalty";

		public enum MarketType{
			unknown					=0,
			googleplay				=1,
			ios						=2,
			amazon					=3,
			nook					=4,
			wp8						=5,
			bb10					=6,
		}

		private void OnUnknownPlatform(){
			if(UnknownPlatform != null){
				UnknownPlatform();
			}
		}

		private void OnLoyaltySuccess(int number, int uncheckedLoyalty){
			if(LoyaltySuccess != null){
				LoyaltySuccess(number, uncheckedLoyalty);
			}
		}

		private void OnActionsGot(UCPAction[] actions){
			if(ActionsGot != null){
				ActionsGot(actions);
			}
		}

		private void OnActionGot(UCPAction action){
			if(ActionGot != null){
				ActionGot(action);
			}
		}

		private void OnActionsRead(string message){
			if(ActionsRead != null){
				ActionsRead(message);
			}
		}

		private void OnLevelCompleted(string message, float number){
			if(LevelCompleted != null){
				LevelCompleted(message, number);
			}
		}

		private void OnProfileMerged(string message){
			if(ProfileMerged != null){
				ProfileMerged(message);
			}
		}

		private void OnCrosspromoRequestRcNotZero(string message){
			if(CrosspromoRequestRcNotZero != null){
				CrosspromoRequestRcNotZero(message);
			}
		}

		private void OnCrosspromoRequestFailed(string message){
			if(CrosspromoRequestFailed != null){
				CrosspromoRequestFailed(message);
			}
		}

		private void OnActionsReceived(UCPAnnouncementAction[] actions){
			if(UCPControllerActionsReceived != null){
				UCPControllerActionsReceived(actions);
			}
		}

		private void OnButtonsReceived(UCPButton[] buttons){
			if(UCPControllerButtonsReceived != null){
				UCPControllerButtonsReceived(buttons);
			}
		}

		public static UCPController Instance{
			get{
				if(_instance == null){
					GameObject go = new GameObject();
					_instance = go.AddComponent(typeof(UCPController)) as UCPController;
					_instance.gameObject.name = "Singleton: UCPController";
				}

				return _instance;
			}
		}

		public string UID{
			get;
			private set;
		}

		public bool Anonymous{
			get;
			private set;
		}

		public string SID{
			set{
				_sid = value;
			}
			get{
				return _sid;
			}
		}

		public string Token{
			set{
				_token = value;
			}
			get{
				return _token;
			}
		}

		public List<UCPAnnouncementAction> AnnouncementActions{
			get{
				return _announcementActions;
			}
		}

		public List<UCPButton> UcpButtons{
			get{
				return _ucpButtons;
			}
		}

		public void Initialize(){
			if(PlayerPrefs.HasKey(UNCHECKEDLOYALTY)){
				_unchekedLoyalty	= PlayerPrefs.GetInt(UNCHECKEDLOYALTY);
			} else{
				_unchekedLoyalty 	= 0;
			}

			SetHost(CrossPromoManager.Instance.UCPHost);
			Instance.SetMarketType(MarketType.googleplay);

		    UCPTimer.Instance.TimeActionPerformed += (int number) =>
		    {
		        ChangeLoyalty(number);
		    };
		}

		private void Awake(){
			if(_instance == null){
				_instance = this;
			} else {
				Destroy(gameObject);
			}

			DontDestroyOnLoad(gameObject);
		}

		private void Start(){
		}

		public void SetHost(string host){
			_host = host;
		}

		public void SetMarketType(MarketType marketType){
			_marketType = marketType;
		}

		public void SetAuthorizationData(string uid, bool anonymous){
			UID			= uid;
			Anonymous	= anonymous;
		}

		public void SetAnnouncementActions(List<UCPAnnouncementAction> announcementActions){
			_announcementActions = announcementActions;
		}

		public void StartTimer(){
			UCPTimer.Instance.StartTimer();
		}

		public string GetCrosspromoActionsListUrl(string getParams){

			MarketType marketType = GetMarketType();
			
			if(marketType == MarketType.unknown){
				OnUnknownPlatform();
				return string.Empty;
			} 
			
			string url = string.Format(CrossPromoManager.Instance.HttpText+"://{0}/crosspromo_window?platform={1}&engine=unity&{2}", _host, marketType, getParams);

			string key = "url: "+url;
			UCPLog.Instance.Log("GetCrosspromoActionsListUrl",key);

			return url;

		}

		public void OpenCrosspromoActionsList(string getParams){
			
			MarketType marketType = GetMarketType();
			
			if(marketType == MarketType.unknown){
				OnUnknownPlatform();
			} else {
				
			    string url = string.Format(CrossPromoManager.Instance.HttpText+"://{0}/crosspromo_window?platform={1}&engine=unity&{2}", _host, marketType, getParams);

				string key = "url: "+url;
				UCPLog.Instance.Log("OpenCrosspromoActionsList",key);

				Debug.Log("Cross-Promo! actionList url = "+url);
				#if UNITY_ANDROID
				Prime31.EtceteraAndroid.showCustomWebView(url, false, false);
				#endif
			
			}

		}

		#region GetLoyalty

		public void GetLoyalty(){
			string getLoyaltyJson 			= string.Format("{{\"type\":\"{0}\"}}", GET_LOYALTY_KEY);
			string eventStr 				= "eventStr : "+getLoyaltyJson;
			UCPLog.Instance.Log("GetLoyalty", eventStr);
			StartCoroutine(GetLoyaltyResponse(CreateWWW(getLoyaltyJson)));
		}

		private IEnumerator GetLoyaltyResponse(WWW www){
			while(!www.isDone && www.error == null){
				yield return null;
			}
			if(IsGoodResponse(www)){
				JSONObject json 			= new JSONObject(www.text);
				JSONObject responseJSON 	= json.GetField(RESPONSE_KEY);
				int loyalty					= (int)responseJSON[LOYALTY_KEY].n;
				OnLoyaltySuccess(loyalty,0);
			}
		}
		
		#endregion
		
		#region GetActions

		public void GetActions(){
			string getActionsJson 			= string.Format("{{\"type\":\"{0}\",\"platform\":\"{1}\",\"timestamp\":{2}}}", GET_ACTIONS_KEY, GetMarketType().ToString(), GetTimestamp());
			string eventStr 				= "eventStr: "+getActionsJson;
			UCPLog.Instance.Log("GetActions()", eventStr);
			StartCoroutine(GetActionsResponse(CreateWWW(getActionsJson)));
		}

		private IEnumerator GetActionsResponse(WWW www){

			while(!www.isDone && www.error == null){
				yield return null;
			}

			if(IsGoodResponse(www)){

				// clearing actions
				_announcementActions.Clear();
				_timeActions.Clear();

				UCPStorage.Instance.ActionsJson = www.text;

				// getting www response json data
				JSONObject json 				= new JSONObject(www.text);
				JSONObject responseJSON 		= json.GetField(RESPONSE_KEY);
				JSONObject actionsJSON 			= responseJSON.GetField(ACTIONS_KEY);
				JSONObject buttonsJSON 			= responseJSON.GetField(BUTTONS_KEY);

				int actionsCount					= actionsJSON != null ? actionsJSON.Count : 0;
				UCPAction[] actions					= new UCPAction[actionsCount];

				// logging actions count
				string logMessage = "actions received "+actionsCount;
				UCPLog.Instance.Log("GetActionsResponse", logMessage);

				if(actionsJSON != null){

					for(int i=0; i<actionsJSON.Count; i++){

						JSONObject actionJSON					= actionsJSON[i];
						UCPAction.ActionType actionType			= (UCPAction.ActionType)Enum.Parse(typeof(UCPAction.ActionType), actionJSON[TYPE_KEY].str);
						switch(actionType){
							case UCPAction.ActionType.notice:

								// creating actionbe
								UCPAnnouncementAction ucpAnnouncementAction 		= UCPAnnouncementAction.ActionFromJson(actionJSON);

								// adding action to the list
								_announcementActions.Add(ucpAnnouncementAction);

								actions[i]					= ucpAnnouncementAction;

								break;

							case UCPAction.ActionType.time:

								// creating action
								UCPTimeAction ucpTimeAction				= UCPTimeAction.ActionFromJson(actionJSON);

								// adding action to the list
								_timeActions.Add(ucpTimeAction);

								actions[i]					= ucpTimeAction;
	
								break;
						}
				
					}
					// invoking delegate
					OnActionsReceived(_announcementActions.ToArray());
				}

				// clearing buttons
				_ucpButtons.Clear();
				if(buttonsJSON != null){
					for(int i=0; i<buttonsJSON.Count; i++){

						UCPButton ucpButton 	= new UCPButton(buttonsJSON[i]);

						// adding button to the list
						_ucpButtons.Add(ucpButton);
					}

				    OnButtonsReceived(_ucpButtons.ToArray());
				}

				UCPTimer.Instance.AddTimeAction(_timeActions.ToArray());

			}
		}
		
		#endregion
		
		#region ReadAction
		
		public void ReadAction(string actionID){
			string getActionJson 			= string.Format("{{\"type\":\"{0}\",\"id\":\"{1}\"}}", READ_ACTION_KEY, actionID);
			string eventStr 				= "eventStr : "+getActionJson;
			UCPLog.Instance.Log("ReadAction", eventStr);
			StartCoroutine(ReadActionResponse(CreateWWW(getActionJson)));
		}

		private IEnumerator ReadActionResponse(WWW www){
			while(!www.isDone && www.error == null){
				yield return null;
			}
			if(IsGoodResponse(www)){
				OnActionsRead("actions read");
			}
		}
		
		#endregion

		#region ChangeLoyalty

		public void ChangeLoyalty(int number){
			_unchekedLoyalty += number;
			PlayerPrefs.SetInt(UNCHECKEDLOYALTY, _unchekedLoyalty);
		}

		public void SynchronizeLoyalty(){
			int number					= _unchekedLoyalty;
			_unchekedLoyalty			= 0;
			PlayerPrefs.SetInt(UNCHECKEDLOYALTY, _unchekedLoyalty);
			string changeLoyaltyJson 	= string.Format("{{\"type\":\"{0}\",\"loyalty_delta\":{1}}}", CHANGE_LOYALTY_KEY, number);
			string eventStr 			= "eventStr : "+changeLoyaltyJson;
			UCPLog.Instance.Log("SynchronizeLoyalty", eventStr);
			StartCoroutine(SynchronizeLoyaltyResponse(CreateWWW(changeLoyaltyJson), number));
		}

		private IEnumerator SynchronizeLoyaltyResponse(WWW www, int number){
			while(!www.isDone && www.error == null){
				yield return null;
			}
			
			string logMessage			= www.error == null ? "SynchronizeLoyalty www.text: "+www.text : "SynchronizeLoyalty www.error: "+www.error;
			UCPLog.Instance.Log("SynchronizeLoyaltyResponse", logMessage);

			if(IsGoodResponse(www)){
				JSONObject json 		= new JSONObject(www.text);
				JSONObject responseJSON = json.GetField(RESPONSE_KEY);
				int loyalty				= (int)responseJSON[LOYALTY_KEY].n;
				OnLoyaltySuccess(loyalty, number);
			} else {
				_unchekedLoyalty += number;
				PlayerPrefs.SetInt(UNCHECKEDLOYALTY, _unchekedLoyalty);
			}
		}
		
		#endregion

		#region LevelComplete

		public void LevelComplete(LevelCompleteParameters parameter){
			string levelCompleteJson	= string.Format("{{\"type\":\"{0}\",\"timestamp\":{1},\"level\":{2},\"time\":{3},\"score\":{4}}}", LEVEL_COMPLETE_KEY, GetTimestamp(), parameter.Level, parameter.Time, parameter.Score);
			string eventStr 			= "eventStr : "+levelCompleteJson;
			UCPLog.Instance.Log("LevelComplete", eventStr);
			StartCoroutine(LevelCompleteResponse(CreateWWW(levelCompleteJson)));
		}

		private IEnumerator LevelCompleteResponse(WWW www){
			while(!www.isDone && www.error == null){
				yield return null;
			}
			if(IsGoodResponse(www)){
				JSONObject json 		= new JSONObject(www.text);
				JSONObject responseJSON = json.GetField(RESPONSE_KEY);
				float loyalty			= responseJSON[LOYALTY_DELTA_KEY].n;
				string message			= responseJSON[MSG_KEY].str;
				OnLevelCompleted(message,loyalty);
			}
		}
		
		#endregion

		#region MultipleLevelComplete

		public void MultipleLevelComplete(LevelCompleteParameters[] parameters){
			string json				= string.Empty;
			foreach(LevelCompleteParameters parameter in parameters){
				json				= string.Format("{0},{{\"timestamp\":{1},\"level\":{2},\"time\":{3},\"score\":{4}}}",json, GetTimestamp(), parameter.Level, parameter.Time, parameter.Score);
			}

			if(json.Length > 0){
				json				= json.Substring(1,json.Length - 1);
			}

			string levelCompleteJson= string.Format("{{\"type\":\"{0}\",\"items\":[{1}]}}", MULTIPLE_LEVEL_COMPLETE_KEY, json);
			string eventStr 		= "eventStr : "+levelCompleteJson;
			UCPLog.Instance.Log("MultipleLevelComplete", eventStr);
			StartCoroutine(MultipleLevelCompleteResponse(CreateWWW(levelCompleteJson)));
		}

		private IEnumerator MultipleLevelCompleteResponse(WWW www){
			while(!www.isDone && www.error == null){
				yield return null;
			}
			if(IsGoodResponse(www)){
				JSONObject json 		= new JSONObject(www.text);
				JSONObject responseJSON = json.GetField(RESPONSE_KEY);
				float loyalty			= responseJSON[LOYALTY_DELTA_KEY].n;
				string message			= responseJSON[MSG_KEY].str;
				OnLevelCompleted(message,loyalty);
			}
		}
		
		#endregion

		#region MergeProfile

		public void MergeProfile(string uid){
			string mergeProfileJson			= string.Format("{{\"type\":\"{0}\",\"uid\":\"{1}\",\"network\":\"anonymous\"}}", MERGE_PROFILE_KEY, uid);
			string eventStr 				= "eventStr : "+mergeProfileJson;
			UCPLog.Instance.Log("MergeProfile", eventStr);
			StartCoroutine(MergeProfileResponse(CreateWWW(mergeProfileJson)));
		}

		private IEnumerator MergeProfileResponse(WWW www){
			while(!www.isDone && www.error == null){
				yield return null;
			}
			if(IsGoodResponse(www)){
				OnProfileMerged("profile merged");
			}
		}
		
		#endregion

		#region UCPController functions

		public void DestroyInstance(){
			_instance = null;
		}

		#endregion
		#region Utility functions

		private MarketType GetMarketType(){

			return _marketType;
		}

		private WWW CreateWWW(string eventStr){
			// create form to request
			WWWForm form				= new WWWForm();
			// setting up events keys

			form.AddField("event", eventStr);
			// setting up platform header

		    form.AddField("platform", GetMarketType().ToString());

			string url					= string.Format(CrossPromoManager.Instance.HttpText+"://{0}/crosspromo_do", _host);
			
			if(Anonymous){
				if(UID == null){
					return new WWW(url);
				} else {
					form.AddField("_anonymous",1);
					form.AddField("uid", UID);
					return new WWW(url, form.data);
				}
			} else {
				if(_sid == null){
					return new WWW(url);
				} else {
					Dictionary<string, string> headers = new Dictionary<string, string>();
					headers.Add(COOKIE_HEADER, _sid);
					return new WWW(url, form.data, headers);
				}
			}
		}

		private bool IsGoodResponse(WWW www){
			bool isGoodResponse			= false;
			List<string> logMessages	= new List<string>();
			logMessages.Add("url: "+www.url);
			if(www.error == null){

				JSONObject json			= new JSONObject(www.text);
				int rc					= (int)json[RC_KEY].n;				

				logMessages.Add("www.text: "+www.text);
				logMessages.Add("rc: "+rc);

				if(rc == 0){
					return true;
				} else{
					OnCrosspromoRequestRcNotZero("rc: "+rc);
				}
			} else {
				logMessages.Add("www.error: "+www.error);
				OnCrosspromoRequestFailed(www.error);
			}

			UCPLog.Instance.Log("www response",logMessages);

			return isGoodResponse;
		}

		private long GetTimestamp(){
			DateTime now = DateTime.UtcNow;
			DateTime epoch = new DateTime(1970,1,1);
			return (long)(now-epoch).TotalSeconds;
		}

		#endregion

		#region UCPAnnouncementAction functions

		public UCPAnnouncementAction ChooseAnnouncementAction(){
			
			UCPAnnouncementAction announcementAction		= null;
			bool flag				= false;
			
			foreach(UCPAnnouncementAction acti in _announcementActions){
				if(acti.DateStop > 0 && GetTimestamp() > acti.DateStop){
					continue;
				}
				
				if(_bannersID.Contains(acti.ID)){
					flag					= true;
					continue;
				}
				
				announcementAction			= acti;
				_bannersID.Add(acti.ID);
				break;
			}
			
			if(announcementAction == null && flag){
				_bannersID.Clear();
				announcementAction			= ChooseAnnouncementAction();
			}
			
			string log;
			if(announcementAction != null){
				log = "banner.id : "+announcementAction.ID;
			} else {
				log = "banner = null";
			}
			UCPLog.Instance.Log("ChooseAnnouncementAction",log);
			
			return announcementAction;
		}

		#endregion

	}
}
