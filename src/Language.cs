using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The texts shown to the player, loaded once from Resources/Language.txt: one entry a line,
/// "sheet TAB key TAB text", where "\n" in the text stands for a newline; blank lines and lines
/// starting with "//" are skipped.
/// </summary>
public static class Language
{
	static Dictionary<string, string> texts;

	/// <summary>
	/// The text of key in sheet, or the key itself when there is none, so it is never null.
	/// </summary>
	public static string Get(string key, string sheet)
	{
		if (texts == null)
			load();

		string text;
		if (texts.TryGetValue(sheet + "\t" + key, out text))
			return text;

		return key;
	}

	static void load()
	{
		texts = new Dictionary<string, string>();

		TextAsset asset = (TextAsset)Resources.Load("Language");
		foreach (string raw_line in asset.text.Split('\n'))
		{
			string line = raw_line.TrimEnd('\r');
			if (line.Trim() == "" || line.StartsWith("//"))
				continue;

			string[] parts = line.Split(new char[] { '\t' }, 3);
			texts[parts[0] + "\t" + parts[1]] = parts[2].Replace("\\n", "\n");
		}
	}
}
