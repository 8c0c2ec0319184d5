// Stands in for Unity's UnityEngine.Application paths: folders under the one named by SCRAMBLE_DATA.
using System;
using System.IO;

namespace UnityEngine
{
	public static partial class Application
	{
		// The data folder: the SCRAMBLE_DATA environment setting, else <system temp>/scramble-data.
		internal static string dataRoot
		{
			get
			{
				var root = Environment.GetEnvironmentVariable("SCRAMBLE_DATA");
				return string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "scramble-data") : root;
			}
		}

		static string Folder(string name, bool create)
		{
			var path = Path.Combine(dataRoot, name).Replace('\\', '/');
			if (create) Directory.CreateDirectory(path);
			return path;
		}

		public static string persistentDataPath { get { return Folder("persistent", true); } }
		public static string dataPath { get { return Folder("data", false); } }
		public static string streamingAssetsPath { get { return Folder("streaming", false); } }
	}
}
