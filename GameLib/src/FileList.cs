using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;
using LumenWorks.Framework.IO.Csv;
using UnityEngine;

/// <summary>
/// Index of the game's resource files ("asset/..." relative paths). A file list is a CSV with the
/// columns path, size, md5, version, level and, in the saved local list, from (where the file is
/// read: Resources, Streaming, Persistent or Server). InitLocalFileList loads the local list that
/// every Query* call resolves through; a path the list does not hold is looked for in the
/// persistent folder and then in StreamingAssets.
/// </summary>
public static class FileList
{
	/// <summary>
	/// One file of a list; mutable, since the download process marks records as it copies them.
	/// </summary>
	public class RecordLine
	{
		public enum ReadFrom
		{
			NoWhere,
			Resources,
			Streaming,
			Persistent,
			Server,
		}

		public string RelativePath;
		public string FileSize = "0";
		public string Md5 = "";
		public long Version;
		public int DownloadLevel;
		public ReadFrom ReadFromWhere = ReadFrom.NoWhere;

		public RecordLine Clone()
		{
			return (RecordLine)MemberwiseClone();
		}
	}

	/// <summary>
	/// A whole file list, keyed by normalised relative path; valid once it has been read.
	/// </summary>
	public class SolidFile
	{
		private Dictionary<string, RecordLine> records_ = new Dictionary<string, RecordLine>();
		private List<RecordLine> order_ = new List<RecordLine>();

		public bool IsValid { get; set; }

		public IEnumerable<RecordLine> Records
		{
			get { return order_; }
		}

		public int Count
		{
			get { return order_.Count; }
		}

		public void Clear()
		{
			records_.Clear();
			order_.Clear();
			IsValid = false;
		}

		public bool TryGetRecord(string relativePath, out RecordLine record)
		{
			return records_.TryGetValue(NormalizePath(relativePath), out record);
		}

		/// <summary>
		/// True when this list holds the same path with the same or a later version (and, at the
		/// same version, the same checksum), so the file need not be fetched again.
		/// </summary>
		public bool ContainsIdenticalOrNewerRecord(RecordLine r)
		{
			RecordLine mine;
			if (!TryGetRecord(r.RelativePath, out mine))
			{
				return false;
			}
			if (mine.ReadFromWhere == RecordLine.ReadFrom.Server || mine.ReadFromWhere == RecordLine.ReadFrom.NoWhere)
			{
				return false;
			}
			if (mine.Version > r.Version)
			{
				return true;
			}
			return mine.Version == r.Version && string.Equals(mine.Md5, r.Md5, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Adds the record or replaces the one with the same path (a copy is kept).
		/// </summary>
		public void UpdateRecord(RecordLine r)
		{
			RecordLine copy = r.Clone();
			copy.RelativePath = NormalizePath(r.RelativePath);
			RecordLine old;
			if (records_.TryGetValue(copy.RelativePath, out old))
			{
				order_[order_.IndexOf(old)] = copy;
			}
			else
			{
				order_.Add(copy);
			}
			records_[copy.RelativePath] = copy;
		}
	}

	private static SolidFile localList_ = null;

	/// <summary>
	/// StreamingAssets can be read in place everywhere but on Android, where it sits inside the
	/// package and the download process copies it to the persistent folder.
	/// </summary>
	public static bool UseStreamingAssetDirectly
	{
		get { return Application.platform != RuntimePlatform.Android; }
	}

	/// <summary>
	/// Forward slashes, no leading slash, no doubled slashes: "asset/scene//x" and "asset\scene\x"
	/// both give "asset/scene/x".
	/// </summary>
	public static string NormalizePath(string relativePath)
	{
		if (string.IsNullOrEmpty(relativePath))
		{
			return "";
		}
		string p = relativePath.Replace('\\', '/');
		while (p.Contains("//"))
		{
			p = p.Replace("//", "/");
		}
		return p.TrimStart('/');
	}

	#region reading and saving lists

	public static bool InitLocalFileList(string path)
	{
		SolidFile list = new SolidFile();
		if (!File.Exists(path) || !ReadFileListInPersistent(path, ref list))
		{
			return false;
		}
		localList_ = list;
		return true;
	}

	public static bool ReadFileListFromServer(byte[] bytes, string sourceName, ref SolidFile list)
	{
		return readFileList(bytes, sourceName, RecordLine.ReadFrom.Server, ref list);
	}

	public static bool ReadFileListFromResource(byte[] bytes, string sourceName, ref SolidFile list)
	{
		return readFileList(bytes, sourceName, RecordLine.ReadFrom.Resources, ref list);
	}

	public static bool ReadFileListFromStreaming(byte[] bytes, string sourceName, ref SolidFile list)
	{
		return readFileList(bytes, sourceName, RecordLine.ReadFrom.Streaming, ref list);
	}

	/// <summary>
	/// The OBB is extracted whole into the persistent folder before its list is read.
	/// </summary>
	public static bool ReadFileListFromObb(byte[] bytes, string sourceName, ref SolidFile list)
	{
		return readFileList(bytes, sourceName, RecordLine.ReadFrom.Persistent, ref list);
	}

	public static bool ReadFileListInPersistent(string path, ref SolidFile list)
	{
		try
		{
			return readFileList(File.ReadAllBytes(path), path, RecordLine.ReadFrom.Persistent, ref list);
		}
		catch (Exception e)
		{
			LUtil.LogError("Read file list error: " + path + " " + e.Message);
			return false;
		}
	}

	public static void SaveFileList(string path, SolidFile list)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("path,size,md5,version,level,from\n");
		foreach (RecordLine r in list.Records)
		{
			sb.Append(r.RelativePath).Append(',').Append(r.FileSize).Append(',').Append(r.Md5).Append(',')
				.Append(r.Version).Append(',').Append(r.DownloadLevel).Append(',').Append(r.ReadFromWhere).Append('\n');
		}
		string dir = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(dir))
		{
			Directory.CreateDirectory(dir);
		}
		File.WriteAllText(path, sb.ToString());
	}

	/// <summary>
	/// Fills list in place (callers pass the object they keep). A "from" column, when present,
	/// overrides the origin given by the caller.
	/// </summary>
	private static bool readFileList(byte[] bytes, string sourceName, RecordLine.ReadFrom from, ref SolidFile list)
	{
		if (list == null)
		{
			list = new SolidFile();
		}
		list.Clear();
		if (bytes == null || bytes.Length == 0)
		{
			LUtil.LogError("Empty file list: " + sourceName);
			return false;
		}
		try
		{
			CsvReader reader = new CsvReader(new StreamReader(new MemoryStream(bytes)), true);
			string[] headers = reader.GetFieldHeaders();
			int iPath = Array.IndexOf(headers, "path");
			int iSize = Array.IndexOf(headers, "size");
			int iMd5 = Array.IndexOf(headers, "md5");
			int iVersion = Array.IndexOf(headers, "version");
			int iLevel = Array.IndexOf(headers, "level");
			int iFrom = Array.IndexOf(headers, "from");
			if (iPath < 0)
			{
				LUtil.LogError("File list has no path column: " + sourceName);
				return false;
			}
			while (reader.ReadNextRecord())
			{
				string path = reader[iPath];
				if (string.IsNullOrEmpty(path) || path[0] == '#')
				{
					continue;
				}
				RecordLine r = new RecordLine();
				r.RelativePath = NormalizePath(path);
				if (iSize >= 0 && !string.IsNullOrEmpty(reader[iSize])) r.FileSize = reader[iSize];
				if (iMd5 >= 0) r.Md5 = reader[iMd5];
				if (iVersion >= 0 && !string.IsNullOrEmpty(reader[iVersion])) r.Version = Convert.ToInt64(reader[iVersion]);
				if (iLevel >= 0 && !string.IsNullOrEmpty(reader[iLevel])) r.DownloadLevel = Convert.ToInt32(reader[iLevel]);
				r.ReadFromWhere = from;
				if (iFrom >= 0 && !string.IsNullOrEmpty(reader[iFrom]))
				{
					r.ReadFromWhere = (RecordLine.ReadFrom)Enum.Parse(typeof(RecordLine.ReadFrom), reader[iFrom]);
				}
				list.UpdateRecord(r);
			}
			reader.Dispose();
		}
		catch (Exception e)
		{
			LUtil.LogError("Read file list error: " + sourceName + " " + e.Message);
			list.Clear();
			return false;
		}
		list.IsValid = true;
		return true;
	}

	#endregion

	#region queries

	/// <summary>
	/// Full path the file is read from, or "" when it is nowhere local. Resources files give
	/// "Resources/&lt;path without extension&gt;".
	/// </summary>
	public static string QueryResourcePath(string relativePath)
	{
		string rel = NormalizePath(relativePath);
		RecordLine r = null;
		if (localList_ != null && localList_.TryGetRecord(rel, out r))
		{
			switch (r.ReadFromWhere)
			{
			case RecordLine.ReadFrom.Persistent:
				return Path.Combine(SConfig.LocalPersistentDataPath, rel);
			case RecordLine.ReadFrom.Streaming:
				return Path.Combine(SConfig.StreamingAssetsPath, rel);
			case RecordLine.ReadFrom.Resources:
				return "Resources/" + resourceName(rel);
			}
		}
		string persistent = Path.Combine(SConfig.LocalPersistentDataPath, rel);
		if (File.Exists(persistent))
		{
			return persistent;
		}
		string streaming = Path.Combine(SConfig.StreamingAssetsPath, rel);
		if (File.Exists(streaming))
		{
			return streaming;
		}
		return "";
	}

	/// <summary>
	/// Bytes of a file of the CSV folder, asset/csv/&lt;fileName&gt;; false when it is missing.
	/// </summary>
	public static bool QueryCSV(string fileName, out byte[] bytes)
	{
		return queryBytes("asset/csv/" + fileName, out bytes);
	}

	public static bool QueryResourceAndReportError(string relativePath, out byte[] bytes)
	{
		if (queryBytes(relativePath, out bytes))
		{
			return true;
		}
		LUtil.LogError("Resource not found: " + relativePath);
		return false;
	}

	/// <summary>
	/// Text read as JSON; null (and an error in the log) when the file is missing or not JSON.
	/// </summary>
	public static JsonData ReadJsonFile(string relativePath)
	{
		byte[] bytes;
		if (!QueryResourceAndReportError(relativePath, out bytes))
		{
			return null;
		}
		try
		{
			string text = new StreamReader(new MemoryStream(bytes)).ReadToEnd();
			return JsonMapper.ToObject(text);
		}
		catch (Exception e)
		{
			LUtil.LogError("Json read failed: " + relativePath + " " + e.Message);
			return null;
		}
	}

	/// <summary>
	/// A UI asset or an audio clip: from Resources when it is there (isLoadedFromResource true),
	/// else the main asset of its bundle file; null when neither exists.
	/// </summary>
	public static UnityEngine.Object QueryUIOrAudio(string relativePath, out bool isLoadedFromResource)
	{
		string rel = NormalizePath(relativePath);
		UnityEngine.Object res = Resources.Load(resourceName(rel));
		if (res != null)
		{
			isLoadedFromResource = true;
			return res;
		}
		isLoadedFromResource = false;
		byte[] bytes;
		if (!QueryResourceAndReportError(rel, out bytes))
		{
			return null;
		}
		AssetBundleCreateRequest req = AssetBundle.CreateFromMemory(bytes);
		if (req == null || req.assetBundle == null)
		{
			return null;
		}
		UnityEngine.Object main = req.assetBundle.mainAsset;
		// An audio bundle holds its clip under the file's name.
		if (rel.StartsWith(SConfig.LocalAudioAssetDir) && !(main is AudioClip))
		{
			main = req.assetBundle.Load(Path.GetFileNameWithoutExtension(rel), typeof(AudioClip));
		}
		req.assetBundle.Unload(false);
		return main;
	}

	private static bool queryBytes(string relativePath, out byte[] bytes)
	{
		bytes = null;
		string path = QueryResourcePath(relativePath);
		if (string.IsNullOrEmpty(path))
		{
			return false;
		}
		try
		{
			if (path.StartsWith("Resources/"))
			{
				TextAsset ta = Resources.Load(path.Substring("Resources/".Length), typeof(TextAsset)) as TextAsset;
				if (ta == null)
				{
					return false;
				}
				bytes = ta.bytes;
			}
			else
			{
				if (!File.Exists(path))
				{
					return false;
				}
				bytes = File.ReadAllBytes(path);
			}
		}
		catch (Exception e)
		{
			LUtil.LogError("Read failed: " + path + " " + e.Message);
			return false;
		}
		return bytes != null;
	}

	/// <summary>
	/// Resources name of a listed file: CSVs live under Csv/, the rest under their path, all
	/// without extension (asset/csv/Fx.csv gives Csv/Fx).
	/// </summary>
	private static string resourceName(string rel)
	{
		string noExt = Path.ChangeExtension(rel, null);
		if (noExt.StartsWith("asset/csv/"))
		{
			return "Csv/" + noExt.Substring("asset/csv/".Length);
		}
		return noExt;
	}

	#endregion
}
