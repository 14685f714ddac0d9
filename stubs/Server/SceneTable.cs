// Stand-in for the gate server's scene data: the born point of each scene, read from the client's Scene.csv.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

static class SceneTable
{
	static Dictionary<uint, float[]> born;

	// x and z of the scene's first born point; (0, 0) when unknown
	public static float[] Born(uint sceneId)
	{
		lock (typeof(SceneTable))
		{
			if (born == null)
			{
				born = new Dictionary<uint, float[]>();
				try
				{
					Load(Path.Combine(ServerMain.RepoRoot, "Assets", "StreamingAssets", "asset", "csv", "Scene.csv"));
				}
				catch (Exception e)
				{
					Console.WriteLine("[gate] Scene.csv: " + e.Message);
				}
			}
			float[] p;
			return born.TryGetValue(sceneId, out p) ? p : new float[] { 0, 0 };
		}
	}

	static void Load(string file)
	{
		string[] lines = File.ReadAllLines(file);
		List<string> head = Split(lines[0]);
		int idCol = head.IndexOf("id");
		int bornCol = head.IndexOf("born");
		for (int i = 1; i < lines.Length; i++)
		{
			List<string> row = Split(lines[i]);
			uint id;
			if (row.Count <= Math.Max(idCol, bornCol) || !uint.TryParse(row[idCol], out id))
			{
				continue;
			}
			string[] nums = row[bornCol].Replace("[", "").Replace("]", "").Split(',');
			float x, z;
			if (nums.Length >= 3 && float.TryParse(nums[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
				&& float.TryParse(nums[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z))
			{
				born[id] = new float[] { x, z };
			}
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
