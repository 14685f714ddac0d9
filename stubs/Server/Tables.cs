// Stand-in for the game server's copy of the tables: reads the client's CSV files under
// Assets/StreamingAssets/asset/csv, the rows the server's answers are computed from.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

static class Tables
{
	static readonly Dictionary<string, List<Dictionary<string, string>>> loaded = new Dictionary<string, List<Dictionary<string, string>>>();

	// the rows of a table (file name without .csv), each by column name; empty when the file is missing
	public static List<Dictionary<string, string>> Rows(string table)
	{
		lock (loaded)
		{
			List<Dictionary<string, string>> rows;
			if (!loaded.TryGetValue(table, out rows))
			{
				rows = new List<Dictionary<string, string>>();
				try
				{
					Load(Path.Combine(ServerMain.RepoRoot, "Assets", "StreamingAssets", "asset", "csv", table + ".csv"), rows);
				}
				catch (Exception e)
				{
					Console.WriteLine("[gate] " + table + ".csv: " + e.Message);
				}
				loaded[table] = rows;
			}
			return rows;
		}
	}

	// the row whose id column is id; null when there is none
	public static Dictionary<string, string> Row(string table, long id)
	{
		string key = id.ToString(CultureInfo.InvariantCulture);
		foreach (Dictionary<string, string> row in Rows(table))
		{
			string v;
			if (row.TryGetValue("id", out v) && v == key)
			{
				return row;
			}
		}
		return null;
	}

	// a cell's text; empty when the row or column is missing
	public static string Cell(Dictionary<string, string> row, string column)
	{
		string v;
		return row != null && row.TryGetValue(column, out v) ? v : "";
	}

	// a cell as a number; 0 when the row, column or number is missing
	public static int Int(Dictionary<string, string> row, string column)
	{
		string v;
		int n;
		return row != null && row.TryGetValue(column, out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : 0;
	}

	static void Load(string file, List<Dictionary<string, string>> rows)
	{
		string[] lines = File.ReadAllLines(file);
		List<string> head = Split(lines[0]);
		for (int i = 1; i < lines.Length; i++)
		{
			if (lines[i].Length == 0 || lines[i][0] == '#' || lines[i][0] == '*')
			{
				continue;
			}
			List<string> cells = Split(lines[i]);
			Dictionary<string, string> row = new Dictionary<string, string>();
			for (int c = 0; c < head.Count && c < cells.Count; c++)
			{
				row[head[c].TrimStart('$')] = cells[c];
			}
			rows.Add(row);
		}
	}

	// one CSV line; fields may be quoted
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
				{
					quoted = false;
				}
				else
				{
					sb.Append(c);
				}
			}
			else if (c == '"')
			{
				quoted = true;
			}
			else if (c == ',')
			{
				fields.Add(sb.ToString());
				sb.Clear();
			}
			else
			{
				sb.Append(c);
			}
		}
		fields.Add(sb.ToString().TrimEnd('\r'));
		return fields;
	}
}

// the scenes' born points, from Scene.csv
static class SceneTable
{
	// x and z of the scene's first born point; (0, 0) when unknown
	public static float[] Born(uint sceneId)
	{
		string born;
		Dictionary<string, string> row = Tables.Row("Scene", sceneId);
		string[] nums = row != null && row.TryGetValue("born", out born) ? born.Replace("[", "").Replace("]", "").Split(',') : new string[0];
		float x, z;
		if (nums.Length >= 3 && float.TryParse(nums[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
			&& float.TryParse(nums[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z))
		{
			return new float[] { x, z };
		}
		return new float[] { 0, 0 };
	}
}
