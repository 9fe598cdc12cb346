/*
 * Implements IUserFile by passing each typed read and write straight to Unity's PlayerPrefs, with
 * the file name used as the preference key. JSON objects are stored as their string form and
 * parsed again when read. Save commits pending writes through PlayerPrefs.Save.
 */
using UnityEngine;


namespace Assets.Scripts.Engine.UserFileSystem
{
	class UserFilePlayerPrefs : IUserFile
	{
		public void SetString (string fileName, string data) { PlayerPrefs.SetString (fileName, data); }
		public string GetString (string fileName)	{ return PlayerPrefs.GetString (fileName); }
		public string GetString (string fileName, string defaultData)	{ return PlayerPrefs.GetString (fileName, defaultData); }
		
		public void SetFloat (string fileName, float data) { PlayerPrefs.SetFloat (fileName, data); }
		public float GetFloat (string fileName)	{ return PlayerPrefs.GetFloat (fileName); }
		public float GetFloat (string fileName, float defaultData)	{ return PlayerPrefs.GetFloat (fileName, defaultData); }
		
		public void SetInt (string fileName, int data) 	{ PlayerPrefs.SetInt (fileName, data); }
		public int GetInt (string fileName)	{ return PlayerPrefs.GetInt (fileName); }
		public int GetInt (string fileName, int defaultData)	{ return PlayerPrefs.GetInt (fileName, defaultData); }
		/// <summary>
		/// Clears every PlayerPrefs key the app has, not only keys written through this class.
		/// </summary>
		public void DeleteAll () { PlayerPrefs.DeleteAll (); }
		
		public void SetJSONObject(string fileName, JSONObject data)
		{
			SetString(fileName, data.ToString());
		}
		
		/// <summary>
		/// A missing key and a stored empty string both come back as the empty default and give
		/// null, so callers must check for null. Any non-empty string is handed to JSONObject as it
		/// is.
		/// </summary>
		public JSONObject GetJSONObject (string fileName)
		{
			string defaultData = string.Empty;
			string str =  GetString(fileName, defaultData);
			if (str != defaultData)
			{
				return new JSONObject(str);
			}
			else
			{
				return null;
			}
		}
		
		public void Save(){ PlayerPrefs.Save(); }
		
		public void Delete(string fileName){ PlayerPrefs.DeleteKey(fileName); }
	}
}
