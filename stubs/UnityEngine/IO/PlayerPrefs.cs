// Stands in for Unity's UnityEngine.PlayerPrefs: values kept in <persistentDataPath>/PlayerPrefs.json, read on first use, written by Save.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;
		static string s_file;

		static Dictionary<string, object> Values
		{
			get
			{
				var file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (s_values != null && s_file == file) return s_values;
				s_file = file;
				s_values = new Dictionary<string, object>();
				if (File.Exists(file))
					foreach (var p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject())
						s_values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? (object)p.Value.GetInt32() : p.Value.GetString();
				return s_values;
			}
		}

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }

		/// <summary>
		/// Values reach the file only through this call, unlike Unity, which also writes
		/// preferences to disk when the application quits.
		/// </summary>
		public static void Save()
		{
			var values = Values;
			File.WriteAllText(s_file, JsonSerializer.Serialize(values));
		}
	}
}
