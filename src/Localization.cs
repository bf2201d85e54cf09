using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The game's texts by key in each language ("en", "es"), read from the tab-separated file
/// Resources/Localization/strings.tsv shipped beside the game. A key with no text gives the key
/// itself.
/// </summary>
public static class Localization
{
	private static Dictionary<string, Dictionary<string, string>> strings;
	private static string currentLanguage = "en";

	public static event Action<string> OnLanguageChanged = delegate { };

	/// <summary>
	/// Setting it tells every listener the new language code.
	/// </summary>
	public static string CurrentLanguage
	{
		get { return currentLanguage; }
		set
		{
			currentLanguage = value;
			OnLanguageChanged(value);
		}
	}

	/// <summary>
	/// Reads the strings file once; later calls do nothing.
	/// </summary>
	public static void Initialize()
	{
		if (strings != null)
			return;
		strings = new Dictionary<string, Dictionary<string, string>>();
		string[] languages = null;
		foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", "strings.tsv")))
		{
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			string[] cells = line.Split('\t');
			// The first row names the language of each column after the key.
			if (languages == null)
			{
				languages = cells;
				for (int i = 1; i < languages.Length; i++)
					strings[languages[i]] = new Dictionary<string, string>();
				continue;
			}
			for (int i = 1; i < cells.Length && i < languages.Length; i++)
				strings[languages[i]][cells[0]] = cells[i];
		}
	}

	public static string GetString(string key)
	{
		return GetString(currentLanguage, key);
	}

	public static string GetString(string language, string key)
	{
		Initialize();
		Dictionary<string, string> texts;
		string text;
		if (key != null && strings.TryGetValue(language, out texts) && texts.TryGetValue(key, out text) && text.Length > 0)
			return text;
		return key;
	}

	public static string GetStringFormatted(string language, string key, params object[] args)
	{
		return string.Format(GetString(language, key), args);
	}
}
