// Stand-in for NGUI's Localization: reads the game's table, Resources/Localization.csv beside the
// program (a CSV file whose first row is "KEY" and one column per language code), and gives a
// key's text in the current language, else in the default language, else the key itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

public static class Localization
{
	static Dictionary<string, string[]> _table;
	static string[] _languages;

	public static string defaultLanguage { get; set; }
	public static string language { get; set; }

	static void Load()
	{
		_table = new Dictionary<string, string[]>();
		_languages = new string[0];
		string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.csv");
		if (!File.Exists(path))
		{
			UnityEngine.Debug.LogError("Localization: no table at " + path);
			return;
		}
		bool header = true;
		foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
		{
			if (line.Length == 0)
				continue;
			List<string> fields = Split(line);
			if (header)
			{
				fields.RemoveAt(0);
				_languages = fields.ToArray();
				header = false;
				continue;
			}
			string key = fields[0];
			fields.RemoveAt(0);
			_table[key] = fields.ToArray();
		}
	}

	static List<string> Split(string line)
	{
		List<string> fields = new List<string>();
		StringBuilder sb = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (quoted)
			{
				if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
				{
					sb.Append('"');
					i++;
				}
				else if (c == '"')
					quoted = false;
				else
					sb.Append(c);
			}
			else if (c == '"')
				quoted = true;
			else if (c == ',')
			{
				fields.Add(sb.ToString());
				sb.Length = 0;
			}
			else
				sb.Append(c);
		}
		fields.Add(sb.ToString());
		return fields;
	}

	static string Column(string[] values, string lang)
	{
		int i = lang == null ? -1 : Array.IndexOf(_languages, lang);
		return i >= 0 && i < values.Length && values[i].Length > 0 ? values[i] : null;
	}

	public static string Get(string key)
	{
		if (_table == null)
			Load();
		string[] values;
		if (key == null || !_table.TryGetValue(key, out values))
			return key;
		return Column(values, language) ?? Column(values, defaultLanguage) ?? key;
	}
}
