using UnityEngine;
using System.IO;

namespace QualatraWeb
{
	/// <summary>
	/// Folders under the app's persistent data path.
	/// </summary>
	public static class KCSave {

		// Makes the folder if it is missing and returns its path.
		public static string createdirectories(string name) {
			string path = Path.Combine(Application.persistentDataPath, name);
			Directory.CreateDirectory(path);
			return path;
		}
	}
}
