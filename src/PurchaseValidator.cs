/*
 * Sends store receipts to a validation server over HTTP and reports the results through events.
 * Failed requests wait in a retry queue, which is kept across restarts in PlayerPrefs. Each Send
 * method builds a JSON event and posts it from a coroutine. A response with a transaction_id
 * raises ValidationDone and resets the delay. Any other outcome raises ValidationError, adds to
 * the delay, and queues the event. The queue is retried one entry at a time after the current
 * delay, and OnDestroy saves it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;


using Assets.Scripts.Shared;


internal class PurchaseValidator : MonoBehaviour {

	private const float StartSecTime = 0f;
	private const float DeltaSecTime = 5f;
	private const float MaxSecTime = 300f;

	private const string SaveKey = "PurchaseValidatorCasheKey";
	
	private const string SkuKey = "sku";
	private const string DataKey = "data";
	
	private const string ListKey = "list";


	private static PurchaseValidator instance;
	
	
	public string Url = string.Empty;
	public string ProjectKey = string.Empty;
	public float CurrentSecTime = 0;


	private JSONObject _currentCashe = null;
	private readonly Queue<JSONObject> _purchases = new Queue<JSONObject>();

	
	public event ValidationResultDelegate ValidationDone;
	public event ValidationErrorDelegate ValidationError;
	
	
	public delegate void ValidationResultDelegate(string sku, string info, bool result);
	public delegate void ValidationErrorDelegate(string sku, string error);
	
	
	private static object lockObject = new object();
	private static readonly string WHITESPACE = " \r\n\t";



	
	
    /// <summary>
    /// Lazily creates a GameObject that hosts the component. AddComponent runs Awake, which sets
    /// instance, keeps the object across scenes and loads the saved queue.
    /// </summary>
    public static PurchaseValidator Instance
    {
        get
        {
            if (instance == null)
            {
                lock (lockObject)
                {
                    if (instance == null)
                    {
                        var go = new GameObject(typeof(PurchaseValidator).ToString());
                        instance = go.AddComponent<PurchaseValidator>();
                    }
                }
            }
            return instance;
        }
    }
	
	private void Awake ()
	{
		// A second component destroys its own GameObject, so only the first instance persists.
		if (instance)
		{
			DestroyImmediate (gameObject);
		}
		else
		{
			instance = GetComponent<PurchaseValidator>();
			DontDestroyOnLoad (gameObject);
			Load ();
		}
	}

	private void OnDestroy ()
	{
		Save ();
	}
	
	/// <summary>
	/// Success clears the delay and the in-flight entry before it notifies listeners. With the
	/// delay at 0, the next queued entry is tried at once.
	/// </summary>
	protected virtual void OnValidationDone(string sku, string info, bool result)
	{
		CurrentSecTime = 0;
		_currentCashe = null;
		var handler = ValidationDone;
		if (handler != null)
		{
			handler(sku, info, result);
		}
		DebugLogger.Log("Validation: " + sku + ": " + result);
		
		CheckCashe ();
	}
	
	protected virtual void OnValidationError(string sku, string error)
	{
		// Each error adds 5 seconds up to a cap of 300, so three errors in a row give 15. No retry
		// is scheduled here; AddToCashe does that.
		CurrentSecTime += DeltaSecTime;
		CurrentSecTime = CurrentSecTime > MaxSecTime ? MaxSecTime : CurrentSecTime;
		
		var handler = ValidationError;
		if (handler != null)
		{
			handler(sku, error);
		}
		DebugLogger.Log("Validation: " + sku + ": " + error);
		DebugLogger.Log("Time: " + CurrentSecTime);
	}
	
	/// <summary>
	/// Builds {ProjectKey: {...}} with fb_id when fb is given, and device_id otherwise, plus
	/// platform. Platform-specific entries overwrite keys of the same name.
	/// </summary>
	private JSONObject GetCommonObject(string fb, string platform, Dictionary<string, string> platformDependentParams)
	{
		var events = new Dictionary<string, JSONObject>();
			
		var commonParams = new Dictionary<string, string>();
		if (fb != null)
		{
			commonParams.Add("fb_id", fb);
		}
		else
		{
			commonParams.Add("device_id", SystemInfo.deviceUniqueIdentifier);
		}
	
		commonParams.Add("platform", platform);
	
		foreach (var keyValue in platformDependentParams)
		{
			commonParams[keyValue.Key] = keyValue.Value;
		}
			
		events.Add(ProjectKey, new JSONObject(commonParams));
			
		return new JSONObject(events);
	}
	
	public void SendGooglePlay(string fb, string receipt, string signature, string sku)
	{
		// A call on the wrong platform reports a failed result through ValidationDone rather than
		// an error, so nothing is queued for retry.
		if (Application.platform != RuntimePlatform.Android)
		{
			OnValidationDone(sku, "Wrong Platform", false);
			return;
		}
		
		var platformDependentParams = new Dictionary<string, string>();
		platformDependentParams["signature"] = signature;
		// Quotes in the receipt are backslash-escaped before the receipt is placed inside the
		// JSON.
		platformDependentParams["receipt"] = receipt.Replace("\"", "\\\"");
		
		var evnt = GetCommonObject(fb, "googleplay", platformDependentParams);
		
		SendJson(evnt, sku);
	}
	
	public void SendAmazon(string fb, string userId, string purchase, string sku)
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			OnValidationDone(sku, "Wrong Platform", false);
			return;
		}
		
		DebugLogger.Log(purchase.IndexOf('\n'));
		
		var platformDependentParams = new Dictionary<string, string>();
		platformDependentParams["userid"] = userId;
		platformDependentParams["purchase"] = purchase;
		
		var evnt = GetCommonObject(fb, "amazon", platformDependentParams);
		
		SendJson(evnt, sku);
	}
	
	public void SendIos(string fb, string purchase, string sku)
	{
		if (Application.platform != RuntimePlatform.IPhonePlayer)
		{
			OnValidationDone(sku, "Wrong Platform", false);
			return;
		}
		
		var platformDependentParams = new Dictionary<string, string>();
		platformDependentParams["purchase"] = purchase;
		
		var evnt = GetCommonObject(fb, "ios", platformDependentParams);
		
		SendJson(evnt, sku);
	}

    /// <summary>
    /// Removes every space, carriage return, newline and tab anywhere in the string, not only at
    /// its ends.
    /// </summary>
    private string TrimSpaces(string str)
    {
        var sb = new StringBuilder();

        foreach (var c in str)
        {
            if (WHITESPACE.IndexOf(c) == -1)
            {
                sb.Append(c);
            }
        }

        return sb.ToString();
    }

	private void SendJson(JSONObject obj, string sku)
	{
		StartCoroutine(RequestCoroutine(obj, sku));
	}
	
	private IEnumerator RequestCoroutine(JSONObject evnt, string sku)
	{
		DebugLogger.Log(evnt.ToString());
			 
 		var form = new WWWForm();
		// The event text is parsed and serialized again by MiniJSON, then sent as the form field
		// named event.
		form.AddField("event", Infinario.MiniJSON.Json.Serialize(Infinario.MiniJSON.Json.Deserialize(evnt.ToString())));
				
		var data = form.data;
		var headers = form.headers;
		
		
		var www = new WWW(Url, data, headers);
		yield return www;
		
		DebugLogger.Log("PurchaseValidator 1");
			
		if (string.IsNullOrEmpty(www.error))
		{
			DebugLogger.Log(www.text);
				
			var obj = new JSONObject (www.text, -2, false, false);
			// A body that is not a JSON object counts as an error and is queued for retry.
			if (obj.type != JSONObject.Type.OBJECT)
			{
				OnValidationError(sku, "JSON parsing error");
				AddToCashe (sku, evnt);
				yield break;
			}
				
			var rc = -1;
			// rc stays -1 when it is absent. Only rc 0 gives a true result, but any response with
			// a transaction_id ends the retries for that entry.
			obj.GetField (ref rc, "rc", x => rc = -1);
			string transaction_id = null;
			// If answer or transaction_id is absent, the lookup can throw; the exception is logged
			// and transaction_id stays null, which leads to a retry.
			try
			{
				transaction_id = obj["answer"]["transaction_id"].str;
			}
			catch (Exception e)
			{
				DebugLogger.LogException(e);
			}
				
			if (transaction_id != null)
			{
				OnValidationDone(sku, transaction_id, rc == 0);
				yield break;
			}
			else
			{
				OnValidationError(sku, "Failed to get transaction_id");
				AddToCashe (sku, evnt);
			}
		}
		else
		{
			OnValidationError(sku, www.error);
			AddToCashe (sku, evnt);
		}
	}

	/// <summary>
	/// Wraps the event as {sku, data} so it can be sent again later. Retries pass only the inner
	/// data, so an entry that fails again is wrapped only once.
	/// </summary>
	private void AddToCashe (string sku, JSONObject data)
	{
		var jsonObject = new JSONObject ();
		jsonObject.AddField (SkuKey, sku);
		jsonObject.AddField (DataKey, data);
		_purchases.Enqueue (jsonObject);
		
		CheckCashe ();
	}
	
	private void Save ()
	{
		DebugLogger.Log("Save");
		
		// The in-flight entry has already left the queue, so it is put back before saving.
		if (_currentCashe != null)
		{
			_purchases.Enqueue (_currentCashe);
		}
		
		var jsonObject = new JSONObject ();
		DebugLogger.Log(_purchases.Count);
		// The saved form is {"list":[{sku, data}, ...]}, which Load reads back.
		var jsonList = new JSONObject (_purchases.ToArray ());
		jsonObject.AddField (ListKey, jsonList);
		DebugLogger.Log(jsonObject.ToString());
		PlayerPrefs.SetString (SaveKey, jsonObject.ToString ());
		PlayerPrefs.Save ();
	}
	
	private void Load ()
	{
		DebugLogger.Log ("Load");
		var saveString = PlayerPrefs.GetString (SaveKey);
		DebugLogger.Log("string: " + saveString);
		if (saveString != null)
		{
			var json = new JSONObject (saveString, -2, false, false);
			if (json)
			{
				// Entries come back only when the saved text parses and holds a list array.
				var jsonList = json[ListKey];
				if (jsonList && jsonList.IsArray)
				{
					var size = jsonList.Count;
					for (var i = 0; i < size; ++i)
					{
						_purchases.Enqueue (jsonList[i]);
					}
				}
			}
		}
		
		CheckCashe ();
	}
	
	private void CheckCashe ()
	{
		// Invoke calls the method by name after CurrentSecTime seconds, so the method must keep
		// that name.
		Invoke ("CasheCheckCoroutine", CurrentSecTime);
	}
	
	private void CasheCheckCoroutine ()
	{
		// Takes one entry at a time. The next check is scheduled only by that request's success or
		// failure.
		if (_purchases.Count > 0)
		{
			_currentCashe = _purchases.Dequeue();
			StartCoroutine(RequestCoroutine(_currentCashe[DataKey], _currentCashe[SkuKey].str));
		}
	}
}
