namespace Assets.Scripts.Engine.UserFileSystem
{
	/// <summary>
	/// Small named values kept for the user between launches. Each "file name" is the key of one
	/// value; a getter without a default answers the type's empty value for a missing key.
	/// </summary>
	public interface IUserFile
	{
		void SetString (string fileName, string data);
		string GetString (string fileName);
		string GetString (string fileName, string defaultData);

		void SetFloat (string fileName, float data);
		float GetFloat (string fileName);
		float GetFloat (string fileName, float defaultData);

		void SetInt (string fileName, int data);
		int GetInt (string fileName);
		int GetInt (string fileName, int defaultData);
		void DeleteAll ();

		void SetJSONObject (string fileName, JSONObject data);
		/// <summary>
		/// Null when nothing is stored under the name.
		/// </summary>
		JSONObject GetJSONObject (string fileName);

		/// <summary>
		/// Changes are only sure to be kept after Save.
		/// </summary>
		void Save ();

		void Delete (string fileName);
	}
}
