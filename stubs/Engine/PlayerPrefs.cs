// Stands in for UnityEngine.PlayerPrefs: kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	/// <summary>
	/// Saved preferences: written to persistentDataPath/playerprefs.txt on each change, read back when first used.
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values;

		private static string FilePath
		{
			get { return Path.Combine(Engine.PersistentDataPath, "playerprefs.txt"); }
		}

		private static Dictionary<string, string> Values
		{
			get
			{
				if(values == null)
				{
					values = new Dictionary<string, string>();
					if(File.Exists(FilePath))
						foreach(string line in File.ReadAllLines(FilePath))
						{
							string[] parts = line.Split('\t');
							if(parts.Length == 2)
								values[Unescape(parts[0])] = Unescape(parts[1]);
						}
				}
				return values;
			}
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out string text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value.ToString(CultureInfo.InvariantCulture);
			// Each SetInt rewrites the whole file at once in this stub, while Unity keeps changes
			// in memory until Save is called or the application quits.
			Save();
		}

		public static void Save()
		{
			File.WriteAllLines(FilePath, Values.Select(pair => Escape(pair.Key) + "\t" + Escape(pair.Value)));
		}

		internal static void Reset()
		{
			values = null;
		}

		private static string Escape(string text)
		{
			return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		private static string Unescape(string text)
		{
			var result = new System.Text.StringBuilder();
			for(int i = 0; i < text.Length; i++)
			{
				if(text[i] == '\\' && i + 1 < text.Length)
				{
					char next = text[++i];
					result.Append(next == 't' ? '\t' : next == 'n' ? '\n' : next == 'r' ? '\r' : next);
				}
				else
					result.Append(text[i]);
			}
			return result.ToString();
		}
	}
}
