// Stand-in for NGUI's Localization (Resources/Localization.csv: KEY column, then one column per language) and UILocalize.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string[]> mTable;
	static string[] mLanguages;
	static int mColumn = 1;

	static Dictionary<string, string[]> table
	{
		get {
			if (mTable != null) return mTable;
			mTable = new Dictionary<string, string[]>();
			TextAsset asset = Resources.Load("Localization") as TextAsset;
			List<string[]> rows = asset != null ? ReadCSV(asset.text) : new List<string[]>();
			mLanguages = rows.Count > 0 ? rows[0] : new string[] { "KEY" };
			for (int i = 1; i < rows.Count; ++i) {
				if (rows[i][0] != "") mTable[rows[i][0]] = rows[i];
			}
			return mTable;
		}
	}

	// Picks the language's column (the first language's by default); an unknown name leaves the current one.
	public static string language
	{
		get { return table != null && mColumn < mLanguages.Length ? mLanguages[mColumn] : null; }
		set {
			int i = table != null ? System.Array.IndexOf(mLanguages, value) : -1;
			if (i > 0) mColumn = i;
			else Debug.LogWarning("Localization: unknown language " + value);
		}
	}

	public static bool Exists(string key) { return table.ContainsKey(key); }

	// The text in the current language (the first language's when empty), or the key itself when missing.
	public static string Get(string key)
	{
		string[] vals;
		if (!table.TryGetValue(key, out vals)) return key;
		string s = mColumn < vals.Length ? vals[mColumn] : "";
		return s != "" ? s : (vals.Length > 1 ? vals[1] : key);
	}

	// Rows of fields; a field in double quotes may hold commas, line breaks and "" for a quote; \n means a line break.
	static List<string[]> ReadCSV(string text)
	{
		List<string[]> rows = new List<string[]>();
		List<string> row = new List<string>();
		StringBuilder sb = new StringBuilder();
		bool quoted = false;
		text = text.TrimStart('\uFEFF');
		for (int i = 0; i <= text.Length; ++i) {
			char c = i < text.Length ? text[i] : '\n';
			if (quoted) {
				if (c != '"') sb.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { sb.Append('"'); ++i; }
				else quoted = false;
			} else if (c == '"') {
				quoted = true;
			} else if (c == ',' || c == '\n') {
				row.Add(sb.ToString().Replace("\\n", "\n"));
				sb.Clear();
				if (c == '\n') {
					if (row.Count > 1 || row[0] != "") rows.Add(row.ToArray());
					row.Clear();
				}
			} else if (c != '\r') {
				sb.Append(c);
			}
		}
		return rows;
	}
}

// Sets the UILabel on its object to the localized text of key when enabled.
public class UILocalize : MonoBehaviour
{
	public string key = "";

	void OnEnable()
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(key)) label.text = Localization.Get(key);
	}
}
