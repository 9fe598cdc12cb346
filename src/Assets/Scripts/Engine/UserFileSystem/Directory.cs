using System.IO;
using UnityEngine;


namespace Assets.Scripts.Engine.UserFileSystem
{
	/// <summary>
	/// Folders of the user's data folder, Application.persistentDataPath. A relative path is taken
	/// from that folder; a full path, such as one built from persistentDataPath, is used as it is.
	/// </summary>
	public static class Directory
	{
		/// <summary>
		/// False for a null or empty path.
		/// </summary>
		public static bool Exists (string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return false;
			}
			return System.IO.Directory.Exists(GetFullPath(path));
		}

		/// <summary>
		/// Creates the folder and any missing folders above it; an existing folder is left as it is.
		/// </summary>
		public static void CreateDirectory (string path) { System.IO.Directory.CreateDirectory(GetFullPath(path)); }

		/// <summary>
		/// Deletes the folder with everything in it.
		/// </summary>
		public static void DeleteDirectory (string path) { System.IO.Directory.Delete(GetFullPath(path), true); }

		private static string GetFullPath (string path)
		{
			return Path.Combine(Application.persistentDataPath, path);
		}
	}
}
