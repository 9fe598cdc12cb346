using System.IO;
using UnityEngine;


namespace Assets.Scripts.Engine.UserFileSystem
{
	/// <summary>
	/// Files of the user's data folder, Application.persistentDataPath. A relative path is taken
	/// from that folder; a full path, such as one built from persistentDataPath, is used as it is.
	/// </summary>
	public static class File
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
			return System.IO.File.Exists(GetFullPath(path));
		}

		/// <summary>
		/// Reads the file as UTF-8 text.
		/// </summary>
		public static string ReadAllText (string path) { return System.IO.File.ReadAllText(GetFullPath(path)); }

		/// <summary>
		/// Creates or replaces the file; its folder must exist.
		/// </summary>
		public static void WriteAllBytes (string path, byte[] bytes) { System.IO.File.WriteAllBytes(GetFullPath(path), bytes); }

		/// <summary>
		/// Deleting a file that does not exist does nothing.
		/// </summary>
		public static void Delete (string path) { System.IO.File.Delete(GetFullPath(path)); }

		private static string GetFullPath (string path)
		{
			return Path.Combine(Application.persistentDataPath, path);
		}
	}
}
