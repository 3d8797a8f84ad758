// Stand-in for NGUI's Localization: reads Resources/Localization.txt, a CSV of KEY and one column a language.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	private static List<string[]> _rows;
	private static int _column = 1;

	private static List<string[]> Rows
	{
		get
		{
			if (_rows == null)
			{
				_rows = new List<string[]>();
				TextAsset asset = Resources.Load("Localization", typeof(TextAsset)) as TextAsset;
				foreach (string line in asset.text.Split('\n'))
				{
					_rows.Add(Split(line.TrimEnd('\r')));
				}
			}
			return _rows;
		}
	}

	public static string language
	{
		set { _column = System.Array.IndexOf(Rows[0], value); }
	}

	/// <summary>
	/// The text of the key in the current language, or the key itself when there is none.
	/// </summary>
	public static string Get(string key)
	{
		foreach (string[] row in Rows)
		{
			if (row[0] == key && _column > 0 && _column < row.Length && row[_column] != "")
			{
				return row[_column];
			}
		}
		return key;
	}

	// Fields are split at commas; a field in quotes may hold commas and doubled quotes.
	private static string[] Split(string line)
	{
		List<string> fields = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (c == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"')
			{
				field.Append(c);
				i++;
			}
			else if (c == '"')
			{
				quoted = !quoted;
			}
			else if (c == ',' && !quoted)
			{
				fields.Add(field.ToString());
				field.Clear();
			}
			else
			{
				field.Append(c);
			}
		}
		fields.Add(field.ToString());
		return fields.ToArray();
	}
}
