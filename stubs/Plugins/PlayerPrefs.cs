// Replacement for the PreviewLabs PlayerPrefs plug-in: values kept by key, loaded from and written
// by Flush to persistentDataPath/PlayerPrefs.txt, one "key<TAB>type<TAB>value" line each.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;
		static int loadedAt;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		static Dictionary<string, object> Values
		{
			get
			{
				// The cache is thrown away and the file read again whenever persistentDataPath or
				// EngineLoop.starts has changed since the last load, so any values set but not yet
				// flushed are lost at that point.
				if (values != null && loadedFrom == FilePath && loadedAt == EngineLoop.starts) return values;
				values = new Dictionary<string, object>();
				loadedFrom = FilePath;
				loadedAt = EngineLoop.starts;
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] f = line.Split('\t');
						if (f.Length != 3) continue;
						string v = Unescape(f[2]);
						values[Unescape(f[0])] = f[1] switch { "i" => int.Parse(v), "f" => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture), "b" => bool.Parse(v), _ => v };
					}
				return values;
			}
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
		static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");

		public static void Flush()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(kv => Escape(kv.Key) + "\t" + kv.Value switch
			{
				int i => "i\t" + i,
				float x => "f\t" + x.ToString(System.Globalization.CultureInfo.InvariantCulture),
				bool b => "b\t" + b,
				_ => "s\t" + Escape((string)kv.Value)
			}));
		}

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void SetInt(string key, int value) => Values[key] = value;
		public static void SetBool(string key, bool value) => Values[key] = value;
		public static void SetString(string key, string value) => Values[key] = value;
		public static int GetInt(string key) => Values.TryGetValue(key, out object v) && v is int i ? i : 0;
		public static bool GetBool(string key) => Values.TryGetValue(key, out object v) && v is bool b && b;
	}
}
