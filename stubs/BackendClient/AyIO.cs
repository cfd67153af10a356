// Stand-in for AyIO, the file helper of the Belvavia Unity client library (text files under the app's data folder).
using System.IO;

namespace BelvaviaUnityClient {
	public static class AyIO {
		public static string FullPath(string fileName) {
			return UnityEngine.Application.persistentDataPath + "/" + fileName;
		}

		/// <summary>Whole file as text; "" when the file does not exist.</summary>
		public static string StringFromFile(string fileName) {
			string path = FullPath(fileName);
			return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
		}

		/// <summary>Overwrites the file (UTF-8), creating its folder if needed.</summary>
		public static void StringToFile(string content, string fileName) {
			string path = FullPath(fileName);
			string dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(path, content ?? string.Empty);
		}
	}
}
