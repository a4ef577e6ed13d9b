// Stands in for the Unity engine's PlayerPrefs (kept in a JSON file) and JsonUtility (System.Text.Json
// over fields): no rendering, audio output or real physics here, those are the host's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string filePath;
		static Dictionary<string, object> data;

		// Host API: where the prefs are kept; default "playerprefs.json" in the current directory or env PLAYERPREFS_FILE.
		public static string FilePath
		{
			get
			{
				if (string.IsNullOrEmpty(filePath))
				{
					var env = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
					filePath = string.IsNullOrEmpty(env) ? "playerprefs.json" : env;
				}
				return filePath;
			}
			set
			{
				filePath = value;
				data = null;
			}
		}

		static Dictionary<string, object> Data
		{
			get
			{
				if (data == null) Load();
				return data;
			}
		}

		static void Load()
		{
			data = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return;
			try
			{
				using (var doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
					foreach (var p in doc.RootElement.EnumerateObject())
					{
						// Only string values are read back, and the class offers only string get
						// and set; Unity's PlayerPrefs also stores int and float values.
						if (p.Value.ValueKind == JsonValueKind.String) data[p.Name] = p.Value.GetString();
					}
			}
			catch (Exception e)
			{
				Debug.LogWarning("PlayerPrefs: cannot read " + FilePath + ": " + e.Message);
			}
		}

		static void Write()
		{
			var dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true }));
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			return Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		}
		public static void SetString(string key, string value)
		{
			Data[key] = value ?? "";
			// Rewrites the whole file on every SetString, whereas Unity keeps changes in memory
			// until PlayerPrefs.Save or the application quits.
			Write();
		}
	}

	// Public fields (not properties, not [NonSerialized]); enums as numbers.
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions compact = Options();

		static JsonSerializerOptions Options()
		{
			var resolver = new DefaultJsonTypeInfoResolver();
			resolver.Modifiers.Add(FieldsOnly);
			return new JsonSerializerOptions
			{
				IncludeFields = true,
				NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
				TypeInfoResolver = resolver
			};
		}

		static void FieldsOnly(JsonTypeInfo info)
		{
			if (info.Kind != JsonTypeInfoKind.Object) return;
			info.Properties.Clear();
			var chain = new List<Type>();
			for (var t = info.Type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
			foreach (var t in chain)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Private fields marked [SerializeField], which Unity's JsonUtility writes,
					// are skipped here.
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !f.IsPublic) continue;
					var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
					p.Get = f.GetValue;
					p.Set = f.SetValue;
					info.Properties.Add(p);
				}
		}

		public static string ToJson(object obj)
		{
			if (obj == null) return "";
			return JsonSerializer.Serialize(obj, obj.GetType(), compact);
		}

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json)) return default(T);
			try { return JsonSerializer.Deserialize<T>(json, compact); }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
		}
	}
}
