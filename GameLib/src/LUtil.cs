/*
 * Static helpers for a Unity game: server-time extrapolation, weighted random picks, bitmask-gated
 * logging with named buffers written to text files, cached degree trigonometry and XZ-plane
 * rotation, debug primitives, name and shield-word checks, GZip and zip extraction, MD5 hashing,
 * and path normalisation. SyncTime must run before GetTime returns server seconds. TimeSpeed keeps
 * the first-seen gaps as the base for every later scale. The logType mask gates Log and
 * AddStringList. The zip extractors and the MD5 hash run as coroutines that yield between units of
 * work.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Object=UnityEngine.Object;
using System.Diagnostics;  
using System.Runtime.InteropServices;  
using System.Runtime.CompilerServices; 
using System.Security.Cryptography;
using System.Text.RegularExpressions;

using LitJson;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using CompressionLevel = ICSharpCode.SharpZipLib.Zip.Compression.Deflater.CompressionLevel;

using System.Globalization;

public class LUtil
{
	/// <summary>
	/// Handler signature used by RaiseEventsWithExceptionCaching, which invokes each subscriber of
	/// such a delegate on its own so one failure does not stop the rest.
	/// </summary>
	public delegate void CommonEventDelegate<T>(object sender, T eventArgument);

	#region 常量
	public const float MoveErrorRange = 2.5f;
	#endregion //常量

	#region  转秒制
	//客户端的全局秒, 和服务器的调整一样
	private static long lastSyncTime = 0;
	/// <summary>
	/// Holds the server's seconds value as of the last SyncTime. Before any sync, lastSyncTime is
	/// 0, so GetTime returns 1 plus the local clock's whole seconds since DateTime's year-one
	/// origin.
	/// </summary>
	private static long serverTimeStampSecond = 1;   //1970到现在的时间戳，开服务器的时候设置下
    /// <summary>
    /// Float2Int and Int2Float are reciprocal scale factors between thousandths stored as integers
    /// and floats, e.g. 2500 * Int2Float gives 2.5.
    /// </summary>
    public static uint Float2Int = 1000;
    public static float Int2Float = 0.001f;
	/// <summary>
	/// 同步时间戳
	/// </summary>
	/// <param name="_serTimeStamp">Ser time stamp.</param>
	public static void SyncTime(long _serTimeStamp)
	{
		// Stores the server's seconds together with the local tick count taken at the same moment;
		// GetTime extrapolates forward from this pair.
		serverTimeStampSecond = _serTimeStamp;
		lastSyncTime = System.DateTime.Now.Ticks;
	}

	/// <summary>
	/// 获取服务器时间
	/// </summary>
	/// <returns>The time.</returns>
	public static long GetTime()
	{
		// A DateTime tick is 100 ns, so dividing the ticks elapsed since SyncTime by 10,000,000
		// gives whole seconds, with fractions dropped. E.g. synced at 1,000,000 and read
		// 25,000,000 ticks later gives 1,000,002. Changes to the local clock move the result too.
		return serverTimeStampSecond + (System.DateTime.Now.Ticks - lastSyncTime)/10000000;
	}

	/// <summary>
	/// Converts the current local time to UTC, subtracts a fixed tick offset and divides by ticks
	/// per second. The result is whole seconds from the device clock alone and does not use the
	/// server value set by SyncTime.
	/// </summary>
	public static long GetLocalTimestamp()
	{
		DateTime time = DateTime.Now;
		time = time.ToUniversalTime();
		return (time.Ticks - 621355968000000000) / 10000000;
	}
	#endregion //转秒制
	
	#region 几率
	public static uint probMax = 10000;
	/// <summary>
	/// Draws a float uniformly in [1, max] and succeeds when it is at most per. With the default
	/// max of 10000, a per of 2500 succeeds about a quarter of the time. A per of 0 fails on every
	/// draw, and a per at or above max succeeds on every draw.
	/// </summary>
	public static bool Prob(uint per, uint max = 10000)
	{       
		if (UnityEngine.Random.Range(1.0f, max) <= (float)per)
			return true;
		return false;
	}

	/// <summary>
	/// Weighted pick: each dictionary value is a weight and the matching key is returned. The draw
	/// is an integer from 1 to max, and weights are accumulated in enumeration order until the
	/// running total reaches the draw. E.g. {7:30, 9:70} returns 7 for draws 1-30 and 9 for draws
	/// 31-100. Draws above the weight total, or an empty dictionary, yield -1.
	/// </summary>
	public static int ProbSelect(Dictionary<int, int> probList, int max = 0)															
	{
        int value = 0;
        // A max of 0 means "use the sum of all weights"; the assignment inside the loop leaves max
        // equal to the final running total.
        if( max == 0)
        {
            foreach (KeyValuePair<int, int> pair in probList)
            {
                value += pair.Value;
                max = value;
            }
        }
		// The integer overload of Random.Range excludes its upper bound, so the + 1 makes max
		// itself a possible draw.
		int randomValue = UnityEngine.Random.Range (1, max + 1);
		value = 0;
		foreach( KeyValuePair<int, int> pair in probList)
		{
			value +=pair.Value;
			if(randomValue <= value)
				return pair.Key;
		}
		return -1;
	}


	/// <summary>
	/// Offsets pos on the XZ plane only, leaving y unchanged. The unit-disc sample is scaled by a
	/// random factor in [-accuracy, accuracy]; a negative factor just mirrors the offset, so the
	/// distance from pos never exceeds accuracy.
	/// </summary>
	public static Vector3 RandPos(Vector3 pos, float accuracy)
	{
		Vector2 randPos = (UnityEngine.Random.insideUnitCircle) * UnityEngine.Random.Range(-accuracy,accuracy);
		pos +=  new Vector3(randPos.x,0,randPos.y);
		return pos;
	}
	
	/// <summary>
	/// Picks a whole-degree angle from 0 to 359 (the integer range excludes 360) and places the
	/// point exactly accuracy away on the XZ plane, using the cached Cos and Sin.
	/// </summary>
	public static Vector3 RingPos(Vector3 pos, float accuracy)
	{
		int angle = UnityEngine.Random.Range(0,360);
		pos.x += Cos(angle) * accuracy;
		pos.z += Sin(angle) * accuracy;
		return pos;
	}

	/// <summary>
	/// Recurses through every descendant, so the whole hierarchy under xform ends up on the given
	/// layer.
	/// </summary>
	public static void SetLayer(Transform xform, int layer )
	{
		(xform.gameObject).layer= layer;
		
		foreach ( Transform child in xform )
			SetLayer(child,layer);
	}

	/// <summary>
	/// True when set and val have a common bit, e.g. With(5, 4) is true and With(5, 2) is false.
	/// The logging filter uses this to test LogType flags.
	/// </summary>
	public static bool With(int set, int val)
	{
		if( (set & val) > 0)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	//更改时间
	static float trackGapBase;
	static float invokeGapBase;
	/// <summary>
	/// Zero acts as the "originals not yet saved" marker for TimeSpeed; once set, it holds the
	/// engine's fixed step from before the first speed change.
	/// </summary>
	static float fixedDeltaTime = 0;

	/// <summary>
	/// The first call records trackGap, invokeGap and Time.fixedDeltaTime as bases. Every call then
	/// sets each of them to its base times _scale, so scales do not compound: calling with 2 and
	/// then 0.5 leaves the values at half the originals, not at the originals.
	/// </summary>
	public static void TimeSpeed(float _scale)
	{
		LUtil.Log("------------更改!!!!!!时间-----------------" + _scale);

		if (fixedDeltaTime == 0)			   //保存原值
		{
			trackGapBase = trackGap;
			invokeGapBase = invokeGap;
			fixedDeltaTime = Time.fixedDeltaTime;
		}
		trackGap = trackGapBase * _scale;
		invokeGap = invokeGapBase * _scale;
		Time.timeScale = _scale;						//引擎的时间
		// Scaling the fixed step by timeScale keeps the number of physics steps per real second
		// unchanged. E.g. a 0.02 base with scale 2 becomes 0.04 of scaled time, which is still
		// 0.02 real seconds.
		Time.fixedDeltaTime = fixedDeltaTime * Time.timeScale;	//刷新间隔，调大点
	}
	#endregion //几率

	//两帧最小间隔时间
	static float trackGap = 0.1f;
	/// <summary>
	/// TrackGap and InvokeGap expose the minimum frame gaps read-only; within this class only
	/// TimeSpeed changes them.
	/// </summary>
	public static float TrackGap
	{
		get{return trackGap;}
	}

	static float invokeGap = 0.03f;
	public static float InvokeGap
	{
		get{return invokeGap;}
	}
		

	#region 时间转换
	/// <summary>
	/// Milliseconds from 1970-01-01 to DateTime.Now as a double. No UTC conversion is applied, so
	/// the value includes the local time-zone offset, unlike GetLocalTimestamp.
	/// </summary>
	public static double MilliSec()
	{
		DateTime date1=new DateTime(1970,01,01);
		return (DateTime.Now-date1).TotalMilliseconds;
	}
	
	/// <summary>
	/// Converts the 1970-01-01 origin through the current time zone and then adds the seconds,
	/// giving a local DateTime for a Unix-seconds value.
	/// </summary>
	public static DateTime UnixTime2DateTime(uint seconds)
	{
		return System.TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)).AddSeconds(seconds); 
	}
	public static DateTime UnixTime2DateTime(long seconds)
	{
		return TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)).AddSeconds(Convert.ToDouble(seconds)); 	
	}
	#endregion

	#region 输入输出
	/// <summary>
	/// Copies in 32 KB chunks until Read returns zero or less; neither stream is closed here.
	/// </summary>
	private static void CopyStream(Stream input, Stream output)
	{
		byte[] buffer = new byte[32768];
		while (true) {
			int read = input.Read (buffer, 0, buffer.Length);
			if (read <= 0)
				return;
			output.Write (buffer, 0, read);
		}
	}

	/// <summary>
	/// File helpers. ReadByteFile, CopyIfSourceIsNewer, MoveFile and DeleteDirectory catch
	/// exceptions and report failure through their return value, while DirectoryCopy lets
	/// exceptions reach the caller.
	/// </summary>
	public class IO
	{
		//msg
		public static string ReadByteFile(byte[] b)
		{
	        // Decodes the bytes as text with StreamReader, which reads UTF-8 by default and
	        // honours a byte-order mark. Any exception, including a null array, is logged, and ""
	        // is returned instead.
	        try
	        {
	            using (var memStream = new MemoryStream(b))
	            using (var myFile = new StreamReader(memStream))
	            {
	                return myFile.ReadToEnd();
	            }
	        }
	        catch (Exception e) 
			{
	            LUtil.LogError(e.ToString());
			}
			return "";
		}

		/// <param name="destPath"> 目标文件不存在或者源文件比较新返回true， 反之返回false.</param>
		public static bool IsSourceNewer(string sourcePath, string destPath)
		{
			// Returns false only when both files exist and the source's last-write time is not
			// later than the destination's. Every other case returns true, including a missing
			// source.
			bool destExists = File.Exists(destPath);
			if (File.Exists(sourcePath))
			{
				if (destExists)
				{
					FileInfo sourceInfo = new FileInfo(sourcePath);
					FileInfo destInfo = new FileInfo(destPath);

					if (sourceInfo.LastWriteTime <= destInfo.LastWriteTime)
					{
						return false;
					}
				}
			}
			else if (!destExists)
			{
				return true;
			}
			
			return true;
		}

		/// <param name="sourcePath">源路径</param>
		/// <param name="destPath"> 目标路径</param>
		/// <returns>
		/// true：复制成功
		/// false：复制失败
		/// </returns>
		
		public static bool CopyIfSourceIsNewer(string sourcePath, string destPath)
		{
			// Copies, overwriting the destination, only when IsSourceNewer says so, and creates
			// the destination folder first. Returns true only when a copy happened. A missing
			// source passes IsSourceNewer, but File.Copy then throws; the exception is logged and
			// false is returned.
			try
			{
			    if (LUtil.IO.IsSourceNewer(sourcePath, destPath))
			    {
			        string directory = Path.GetDirectoryName(destPath);
			        if (!Directory.Exists(directory)) Directory.CreateDirectory(directory);
			        File.Copy(sourcePath, destPath, true);
	                return true;
			    }
		    }
			catch (System.Exception ex)
			{
	            UnityEngine.Debug.LogError(ex.ToString());
	        }
	        return false;
		}
		

		/// <summary>
		/// Copies every file in the source folder, overwriting a destination file only when it is
		/// missing or its last-write time is not later than the source's. With copySubDirs, it
		/// recurses into each subfolder with the same rule.
		/// </summary>
		public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
		{
			var dir = new DirectoryInfo(sourceDirName);
			DirectoryInfo[] dirs = dir.GetDirectories();
			
			if (!dir.Exists)
			{
				throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);
			}
			
			if (!Directory.Exists(destDirName))
			{
				Directory.CreateDirectory(destDirName);
			}
			
			// Get the file contents of the directory to copy.
			FileInfo[] files = dir.GetFiles();
			
			foreach (FileInfo file in files)
			{
				// Create the path to the new copy of the file.
				string temppath = Path.Combine(destDirName, file.Name);
				// Equal timestamps still count as "copy", so a destination with the same write
				// time as its source is copied again.
				if(!File.Exists(temppath) || new FileInfo(temppath).LastWriteTime <= file.LastWriteTime)
					file.CopyTo (temppath, true);
			}
			
			// If copySubDirs is true, copy the subdirectories.
			if (copySubDirs)
			{
				foreach (DirectoryInfo subdir in dirs)
				{
					// Create the subdirectory.
					string temppath = Path.Combine(destDirName, subdir.Name);
					
					// Copy the subdirectories.
					DirectoryCopy(subdir.FullName, temppath, copySubDirs);
				}
			}
		}

	    /// <summary>
	    /// Deletes any existing destination first, because File.Move fails when the target exists,
	    /// and creates the target folder. Every exception is swallowed and reported as false.
	    /// ExtractZipFile uses this to move a finished temporary file onto its final name.
	    /// </summary>
	    public static bool MoveFile(string source, string dest)
	    {
	        try
	        {
	            if (File.Exists(dest)) File.Delete(dest);
	            string directory = Path.GetDirectoryName(dest);
	            if (!Directory.Exists(directory)) Directory.CreateDirectory(directory);
	            File.Move(source, dest);
	            return true;

	        }
	        catch (System.Exception)
	        {

	        }
	        return false;
	    }

	    /// <summary>
	    /// Deletes the folder recursively; any exception, such as a missing folder, gives false.
	    /// </summary>
	    public static bool DeleteDirectory(string dir)
	    {
	        try
	        {
	            Directory.Delete(dir, true);
	            return true;
	        }
	        catch (System.Exception)
	        {
	        }
	        return false;
	    }
	}

    /// <summary>
    /// 效验是否是数值
    /// </summary>
    /// <param name="txt"></param>
    /// <returns></returns>
    public static bool IsNum(string txt)
    {
        // Accepts anything that Int32 or Single parsing accepts under the current culture, e.g.
        // "12", "1e3", or "-3.5" where '.' is the decimal separator.
        int _tmpValue;
        if (Int32.TryParse(txt, out _tmpValue))
        {
            return true;
        }
        else
        {
            float _tmpValueFloat;
            if (Single.TryParse(txt, out _tmpValueFloat))
            {
                return true;
            }
        }
        return false;
    }
    #endregion

	#region 输入输出e
	/// <summary>
	/// Each value is a distinct bit, so several types can be enabled together in the logType mask
	/// and tested with With.
	/// </summary>
	public enum LogType : int
	{
		Normal = 1,
		Fight = 2,
		CutBoss = 4,
		Talk = 8,
		Anim = 16,
		Rank = 32,
		Guide = 64,
	}

	//设置log类型，用&(AND)操作
	private static int logType = (int)LogType.Normal;   
	/// <summary>
	/// SetLogTypeAll(true) sets (1 &lt;&lt; 4) - 1 = 15, which enables Normal, Fight, CutBoss and
	/// Talk while leaving Anim, Rank and Guide off.
	/// </summary>
	private static int LogTypeCount = 4;
	public static void SetLogTypeAll(bool on)
	{
		if(on)
		{
			logType = (1 << LogTypeCount) - 1;
		}
		else
		{
			logType = 0;
		}
	}

	/// <summary>
	/// Returns early when the bit already has the requested state, so the add or subtract below
	/// never counts a bit twice. E.g. with logType 1, enabling Fight gives 3, and enabling it again
	/// leaves 3.
	/// </summary>
	public static void SetLogType(LogType type, bool on)
	{
		if(on == LUtil.With(logType,(int)type))
		{
			return;
		}
		if(on)
		{
			logType += (int)type;	
		}
		else
		{
			logType -= (int)type;	
		}
	}

	/// <summary>
	/// Appends a tab-indented line with the month, day, time in milliseconds and the managed thread
	/// id. With showStrace, it also adds a full stack trace including file information. The result
	/// always ends in a newline.
	/// </summary>
	public static string MakeLog(string log, bool showStrace)
	{
		int id = System.Threading.Thread.CurrentThread.ManagedThreadId;
		string thead = id.ToString();	
		string time = System.DateTime.Now.ToString("MM-dd HH:mm:ss fff");
		log += "\n\t[" + time +"]{thread:" + thead + "}";
		if(showStrace)
		{
			string tmp = new System.Diagnostics.StackTrace(true).ToString();
			log += "\n\t(** " + tmp + " ** )\n";
		}
		else
		{
			log += "\n";
		}
		return log;
	}

    /// <summary>
    /// Two gates apply: the type's bit must be set in logType, and SConfig.LogNormalEnable must be
    /// true. Only then is the message formatted and sent both to Main.LogToScreen and to the Unity
    /// console.
    /// </summary>
    public static void Log(string log, LogType type = LogType.Normal, bool showStrace = false)
    {
		if (!With (logType, (int)type))
			return;

		if(SConfig.LogNormalEnable)
	    {
			log = MakeLog(log, showStrace);
		    Main.LogToScreen(log);
		    UnityEngine.Debug.Log(log);
		}
	}

	/// <summary>
	/// Warnings skip the logType mask and depend only on SConfig.LogNormalEnable.
	/// </summary>
	public static void LogWarning(string log, bool showStrace = false)
    {
        if (SConfig.LogNormalEnable)
        {
            log = MakeLog(log, showStrace);
            Main.LogToScreen(log);
            UnityEngine.Debug.LogWarning(log);
        }
	}

	/// <summary>
	/// Errors have no gate: the message is always formatted and sent to the screen and the console.
	/// Many catch blocks in this class report through here.
	/// </summary>
	public static void LogError(string log, bool showStrace = false)
	{
		log = MakeLog(log, showStrace);
		Main.LogToScreen(log);
		UnityEngine.Debug.LogError(log);
	}

	/// <summary>
	/// Logs errorString when the condition is false and returns the condition unchanged, so the
	/// call can sit inside an if. ExtractZipFile_Ext calls it and goes on regardless of the result.
	/// </summary>
	public static bool Verify( bool boolCondition, string errorString = "Verify failed" )
	{
		if( !boolCondition )
		{
			LUtil.LogError( errorString );
		}

		return boolCondition;
	}

	/// <summary>
	/// Per-name buffers of formatted lines, held in memory until WriteStringList writes them out
	/// and drops them.
	/// </summary>
	static Dictionary<string, List<string>> strDict = new Dictionary<string, List<string>>();
	/// <summary>
	/// Uses the same two gates as Log. Tags the text with the current frame number, formats it
	/// (with a stack trace by default, unlike Log), shows it on screen at once and appends it to
	/// the named buffer, creating the buffer on first use.
	/// </summary>
	static public void AddStringList(string name, string str, LogType type = LUtil.LogType.Normal, bool showStrace = true)
	{
        if (!SConfig.LogNormalEnable || !LUtil.With(logType, (int)type))
            return;

		if(!strDict.ContainsKey(name))
		{
			strDict[name] = new List<string>();
		}
		str += " frame:" + Time.frameCount;
		str = MakeLog(str, showStrace);
        Main.LogToScreen(str);
		strDict[name].Add(str);
	}

	/// <summary>
	/// Keys the buffer by the decimal string of id, so id 7 and the name "7" share one buffer.
	/// </summary>
	static public void AddStringList(uint id, string str, LogType type = LogType.Normal, bool showStrace = true)
	{
		AddStringList(id.ToString(), str, type, showStrace);
	}


	/// <summary>
	/// With a name, writes that buffer and removes it; a name that was never added throws
	/// KeyNotFoundException from the indexer. With null, writes every buffer and then clears them
	/// all.
	/// </summary>
	static public void WriteStringList(string name = null)
	{
		if(name != null)
		{
			WriteStringList(name, strDict[name]);
			strDict.Remove(name);
		}
		else
		{
			foreach(var item in strDict)
			{
				WriteStringList(item.Key, item.Value);
			}
			strDict.Clear();
		}
	}

	/// <summary>
	/// Writes to Resources/Log/&lt;name&gt;.txt under Application.dataPath, replacing any existing
	/// file, as UTF-8 with one entry per line. FileStream does not create folders, so the Log
	/// folder must already exist.
	/// </summary>
	static public void WriteStringList(string name, List<string> strList)
	{
		string path = Application.dataPath + "/Resources/Log/" + name + ".txt";
		
		using(FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
		{
			using(StreamWriter sw = new StreamWriter(fs, Encoding.UTF8))
			{
				foreach(string str in strList)
				{
					sw.WriteLine(str);
				}
			}
		}
		UnityEngine.Debug.Log("WriteStringList Over:" + name);
	}
	#endregion   //打印log
	#region  坐标运算
    /// <summary>
    /// Caches keyed by the exact float angle in degrees. Each distinct angle adds an entry, and
    /// nothing in this class removes entries.
    /// </summary>
    private static Dictionary<float, float> mCosVals = new Dictionary<float, float>();
    private static Dictionary<float, float> mSinVals = new Dictionary<float, float>();

	/// <summary>
	/// Takes degrees. The first call for an angle computes and stores the value, and later calls
	/// return the stored one, e.g. Cos(60) is 0.5.
	/// </summary>
	public static float Cos(float angle)
	{
		float val = 0f;
		if (mCosVals.TryGetValue(angle, out val) == false)
		{
			val = mCosVals[angle] = Mathf.Cos(angle * Mathf.Deg2Rad);
		}
		return val;
	}
	

	public static float Sin(float angle)
	{
		float val = 0f;
		if (mSinVals.TryGetValue(angle, out val) == false)
		{
			val = mSinVals[angle] = Mathf.Sin(angle * Mathf.Deg2Rad);
		}
		return val;
	}

	
	/// <summary>
	/// Rotates forward's x and z by angle degrees with the standard 2D rotation matrix and zeroes
	/// y. E.g. (1,0,0) at 90 gives about (0,0,1).
	/// </summary>
	public static Vector3 AxesTransfer(Vector3 forward, float angle)
	{
		Vector3 result = new Vector3();
		result.x = forward.x*Cos(angle) - forward.z*Sin(angle);
		result.y = 0;
        result.z = forward.x * Sin(angle) + forward.z * Cos(angle);
		return result;
	}
	
	/// <summary>
	/// Same rotation for a Vector2 without the cache, e.g. (1,0) at 90 gives about (0,1).
	/// </summary>
	public static Vector2 AxesTransfer2(Vector2 forward, float angle)
	{
		Vector2 result = new Vector2();
        float angleRad = Mathf.Deg2Rad * angle;
        float cs = Mathf.Cos(angleRad);
        float sn = Mathf.Sin(angleRad);
        result.x = forward.x * cs - forward.y * sn;
        result.y = forward.x * sn + forward.y * cs;
        return result;
	}

	/// <summary>
	/// 2D cross product of the (x,z) pairs. It is positive when v2 lies counterclockwise of v1 in
	/// that plane, e.g. v1=(1,0,0) and v2=(0,0,1) give 1, and zero when they are parallel.
	/// </summary>
	public static float Cross(Vector3 v1, Vector3 v2)
	{
		return v1.x * v2.z - v1.z * v2.x;
	}
    #endregion  //坐标运算
    /// <summary>
    /// Set of allowed code points for CheckNameChar. It stays null until the source file has been
    /// queried successfully.
    /// </summary>
    static Dictionary<uint, bool> hasChar = null;

	#region  更改shader
	public static void FixShader()
	{
	}

    /// <summary>
    /// Walks every Renderer under tf, including inactive ones, and swaps the shader on its
    /// sharedMaterial. Because the material asset is shared, every object using it changes too.
    /// Renderers named exceptName, or lacking a material or shader, are skipped.
    /// </summary>
    public static void ChangeTransformShader(Transform tf, Shader srcShader, string exceptName = null)
    {
        if (tf == null || srcShader == null)
            return;

        Renderer[] r = tf.GetComponentsInChildren<Renderer>(true);
        
        if (r == null || r.Length == 0)
            return;
        foreach (Renderer rr in r)
        {
            if (exceptName != null && rr.gameObject.name == exceptName)
                continue;

            if (rr == null || rr.sharedMaterial == null || rr.sharedMaterial.shader == null)
                continue;
            rr.sharedMaterial.shader = srcShader;
        }
    }

    /// <summary>
    /// Same traversal and skip rules as ChangeTransformShader, setting a float property instead.
    /// The change lands on the shared material and so affects all its users.
    /// </summary>
    public static void SetTransformMaterialParamF(Transform tf, string key, float val, string exceptName = null)
    {
        if (tf == null)
            return;

        Renderer[] r = tf.GetComponentsInChildren<Renderer>(true);

        if (r == null || r.Length == 0)
            return;
        foreach (Renderer rr in r)
        {
            if (exceptName != null && rr.gameObject.name == exceptName)
                continue;

            if (rr == null || rr.sharedMaterial == null || rr.sharedMaterial.shader == null)
                continue;
            rr.sharedMaterial.SetFloat(key, val);
        }
    }


	public static void FixShader(Transform tf)
	{
	}
	#endregion   //更改sahder

	#region  绘制线段
	private static GameObject drawRoot;
	/// <summary>
	/// Lazily creates a single "DrawRoot" object at the origin and reparents the given transform
	/// under it, so debug primitives collect in one place. Unity's null check makes the root be
	/// recreated if it has been destroyed.
	/// </summary>
	public static void DrawRoot(Transform xform)
	{
		if(drawRoot == null)
		{
			drawRoot = new GameObject("DrawRoot");
			drawRoot.transform.position = Vector3.zero;
			drawRoot.transform.rotation = Quaternion.identity;
		}
		
		xform.parent = drawRoot.transform;
	}
	
	/// <summary>
	/// Places a sphere of scale 0.08 at the world position. renderer.material gives this sphere its
	/// own material instance, so setting the colour does not affect other spheres.
	/// </summary>
	public static void DrawPoint(string name, Vector3 pos, Color color)
	{
		var draw = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		draw.name = name;
		draw.transform.position = pos;
		draw.transform.localScale = new Vector3(0.08f,0.08f,0.08f);
		draw.transform.rotation = Quaternion.identity;
		draw.renderer.material.SetColor("_Color",color);
		
		DrawRoot(draw.transform);
	}
	
	//Measure the pos with a given direction
	public static void DrawLine(Transform parent, string name, Vector3 pos, Vector3 dir, Color color, float len = 10f)
	{
		// Positions the sphere relative to parent and then moves it under DrawRoot; assigning
		// transform.parent keeps the world position. The cube's offset and length are in the
		// sphere's local space, so with the 0.2 scale and a unit dir, a len of 10 draws a bar 2
		// units long starting at the sphere's centre.
		var root = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		root.transform.parent = parent;
		root.name = name;
		root.transform.localPosition = pos;
		root.transform.localScale = Vector3.one * 0.2f;
		root.transform.rotation = Quaternion.identity;
		root.renderer.material.SetColor("_Color",Color.green);
		DrawRoot(root.transform);
		
		var draw = GameObject.CreatePrimitive(PrimitiveType.Cube);
		draw.name = name;
		draw.transform.parent = root.transform;
		draw.transform.localPosition = dir * len / 2f;
		draw.transform.localScale = new Vector3(0.15f,0.15f,len);
		draw.transform.forward = dir;
		draw.renderer.material.SetColor("_Color",color);
			
	}
	//measure the pos with a few dirs sharing one initial point
	public static void DrawLines(string name, Vector3 pos, Vector3[] dirs, Color[] colors, float len = 10f)
	{
		// colors must be at least as long as dirs. Each cube's z scale is len / 0.08, which
		// cancels the root sphere's 0.08 scale so the bar is len world units long.
		var root = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		root.name = name;
		root.transform.position = pos;
		root.transform.localScale = new Vector3(0.08f,0.08f,0.08f);
		root.transform.rotation = Quaternion.identity;
		root.renderer.material.SetColor("_Color",Color.green);
		DrawRoot(root.transform);

		for(int i = 0; i < dirs.Length; i++)
		{
			Vector3 dir = dirs[i];
			Color color = colors[i];
					
			var draw = GameObject.CreatePrimitive(PrimitiveType.Cube);
			draw.name = name + "_" + i;
			
			draw.transform.parent = root.transform;
			draw.transform.localPosition = dir * len / 2f;
			draw.transform.localScale = new Vector3(0.05f,0.05f,len / 0.08f);
			draw.transform.forward = dir;
			draw.renderer.material.SetColor("_Color",color);
		}
	}
	#endregion   //绘制线段


	#region   Camera 移动效果计数
    private const float pi2 = 2.0f * Mathf.PI;

    /// <summary>
    /// Adds speed * deltaTime to the caller-owned accumulator, clamps it to [0,1] and applies t -
    /// sin(2πt)/(2π), an ease-in-out curve with zero slope at both ends. E.g. 0.25 gives about
    /// 0.091, 0.5 gives 0.5 and 1 gives 1. The accumulator itself is not clamped and keeps growing.
    /// </summary>
    public static float RefreshCameraFactor(float deltaTime, ref float totalDeltaTime, float speed)
    {
        totalDeltaTime += speed * deltaTime;
        float t = Mathf.Clamp01(totalDeltaTime);
        t -= Mathf.Sin(t * pi2) / pi2;
        return t;
    }


    #endregion //cameramove


    #region CheckName
    /// <summary>
    /// 名字检测，输入名字非法返回none,True表示有过滤    false表示没有过滤
    /// 检查过滤器，不合法返回false
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static bool CheckNameChar(ref string name)
    {
        // First matches name against SdkFunc.Instance.MatchString(). A failed match returns false
        // and leaves name untouched. Only on a match does the per-character check below run, and
        // it can rewrite name through ref.
        bool CheckResult = Regex.IsMatch(name, SdkFunc.Instance.MatchString());
        if (CheckResult)
        {		
			// On first use, the file is fetched through FileList.QueryCSV, split on spaces, and
			// each token is parsed as hex (e.g. "41" gives 65); nonzero values go into the set.
			// Unreadable text logs an error and leaves an empty set. If the query itself fails,
			// hasChar stays null and loading is retried on the next call.
			if (hasChar == null) {
				byte[] file_string = null;
				if (FileList.QueryCSV ("font_chinese.txt", out file_string) && file_string != null) {
					string allText = LUtil.IO.ReadByteFile(file_string);
					if (allText != null && allText != "") {
						string [] entry_array = allText.Split(new char[]{' '});
						hasChar = new Dictionary<uint, bool>(entry_array.Length);
						uint char_unicode = 0u;
						foreach(var itor in entry_array )
						{
							if( uint.TryParse(itor, NumberStyles.AllowHexSpecifier, null, out char_unicode) && char_unicode != 0u )
							{
								hasChar[char_unicode] = true;
							}
						}
					} else {
						LUtil.LogError("read font_chinese.txt error!!!");
						hasChar = new Dictionary<uint, bool>(1);
					}
				}
            }
			// The character check runs only when the set holds more than 10 entries; otherwise the
			// regex result alone is returned.
			if (hasChar != null && hasChar.Count > 10)
			{
				var chs = name.ToCharArray();
				int count = chs.Length;
				for (int i = 0; i < count; i++)
				{
					uint j = chs[i];//声明一个整型，把ch中的字符强制转换成int类型，再判断
					ushort[] unicode_range = SdkFunc.Instance.UnicodeRange();
					// Only characters within the SDK range, with the upper bound excluded, are
					// checked. Each one missing from the set becomes '*' and turns the result
					// false. Characters outside the range are never replaced.
					if (j >= unicode_range[0] && j < unicode_range[1])
					{
						if (!hasChar.ContainsKey(j))
						{
							CheckResult = false;
							chs[i] = '*';
						}
					}
				}
				// name is rebuilt only when something was replaced, so the caller gets the masked
				// string together with false.
				if (!CheckResult) name = new string(chs);
			}
        }
        return CheckResult;

    }
    /// <summary>
    /// The whole string must be ASCII letters, digits or hyphens, with at least one character, so
    /// "" fails.
    /// </summary>
    public static bool CheckGiftKeyChar(string text)
    {
        return Regex.IsMatch(text, "^[A-Za-z0-9-]+$");
    }

    /// <summary>
    ///返回1 表示超过最大长度， -1表示小于最小值，0表述正常
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static int CheckNameLen(string name,uint minLen,uint maxLen)
    {
        // An empty name returns -1 before any counting. Otherwise the weighted length from
        // GetNameLen is compared with inclusive bounds, e.g. with min 4 and max 12, a length of 13
        // gives 1 and 12 gives 0. Each call also logs the length.
        if (name == "")
            return -1;

        uint len = LUtil.GetNameLen(name);

        LUtil.Log("len===============" + len);
        
        if (len > maxLen)
            return 1;
        else if (len < minLen)
            return -1;
        else
            return 0;
    }

    /// <summary>
    /// When the SDK says every character has width one, returns the UTF-16 code-unit count.
    /// Otherwise gets UTF-16 little-endian bytes, converting from the default encoding first when
    /// it differs, and rebuilds each unit from its low and high bytes. Units inside the SDK range,
    /// both bounds included, count 2 and others count 1, e.g. "ab" plus one in-range character
    /// gives 4.
    /// </summary>
    public static uint GetNameLen(string str)
    {
        uint len = 0;
        byte[] byteArray = null;
        //如果当前编码和unicode不一样则先转成unicode,freetyp汉字不占两个字符,拉丁字母可能解析差异发生在台服遇上
        if (SdkFunc.Instance.IsCharWideOne())
        {
            return (uint)str.Length;
        }
        else
        {
            if (System.Text.Encoding.Default.EncodingName != System.Text.Encoding.Unicode.EncodingName)
            {
                byteArray = System.Text.Encoding.Convert(System.Text.Encoding.Default, System.Text.Encoding.Unicode, System.Text.Encoding.Default.GetBytes(str));
            }
            else
            {
                byteArray = System.Text.Encoding.Unicode.GetBytes(str);
            }
            for (int i = 0; i < byteArray.Length; i += 2)
            {
                ushort TempUint = (ushort)(byteArray[i + 1] << 8);
                ushort TempUchar = (byteArray[i]);
                ushort unicode = (ushort)(TempUchar + TempUint);
                ushort[] unicode_range = SdkFunc.Instance.UnicodeRange();
                if (unicode >= unicode_range[0] && unicode <= unicode_range[1])//是中文
                {
                    len += 2;
                }
                else
                {
                    len += 1;
                }
            }
            return len;
        }
    }
    #endregion //checkName

    #region test
    /// <summary>
    /// Output starts with a space and every item is followed by ", ", so a null list gives " ". The
    /// int values are cast to uint first, so -1 prints as 4294967295.
    /// </summary>
    public static string List2Str(List<int> list)
    {
        string val = " ";
        if (list != null)
        {
            foreach (int i in list)
            {
                uint k = (uint)i;
                val += k.ToString()+", ";
            }
        }
        return val;

    }

    public static string List2Str(List<uint> list)
    {
        string val = " ";
        if (list != null)
        {
            foreach (uint k in list)
            {
                val += k.ToString() + ", ";
            }
        }
        return val;

    }

    public static string List2Str(List<Transform> list)
    {
        string val = " ";
        if (list != null)
        {
            foreach (Transform t in list)
            {
                val += t.name + ", ";
            }
        }
        return val;

    }

    /// <summary>
    /// type 0 prints pairs, 1 keys only and 2 values only; any other type returns "". E.g. {1:5}
    /// with type 0 gives " k-&gt;v:1-&gt;5, ".
    /// </summary>
    public static string Dict2Str(Dictionary<uint, uint> dict, int type = 0)
    {
        string val = "";
        switch (type)
        {
            case 0: // dict
                {
                    val = " k->v:";
                    foreach (KeyValuePair<uint, uint> pair in dict)
                    {
                        val += pair.Key.ToString() + "->" + pair.Value.ToString() + ", "; 
                    }
                }
                break;
            case 1: //only key
                {
                    val = " k:";
                    foreach (KeyValuePair<uint, uint> pair in dict)
                    {
                        val += pair.Key.ToString()+ ", ";
                    }
                }
                break;
            case 2: //only value
                {
                    val = " v:";
                    foreach (KeyValuePair<uint, uint> pair in dict)
                    {
                        val += pair.Value.ToString() + ", ";
                    }
                }
                break;
        }
        return val;

    }

    /// <summary>
    /// Each outer key is printed with a colon, then its inner entries in the chosen form, with no
    /// separator between outer groups. E.g. {1:{2:3}} with type 0 gives " K-&gt;V:1:2-&gt;3, ".
    /// </summary>
    public static string Dict2Str(Dictionary<uint, Dictionary<uint, uint>> dict, int type = 0)
    {
        string val = "";
        switch (type)
        {
            case 0: // dict
                {
                    val = " K->V:";
                    foreach (KeyValuePair<uint, Dictionary<uint, uint>> pair in dict)
                    {
                        val += pair.Key.ToString() + ":";
                        foreach (KeyValuePair<uint, uint> pair_child in pair.Value)
                        {
                            val += pair_child.Key.ToString() + "->" + pair_child.Value.ToString() + ", ";
                        }
                    }
                }
                break;
            case 1: //only key
                {
                    val = " K:";
                    foreach (KeyValuePair<uint, Dictionary<uint, uint>> pair in dict)
                    {
                        val += pair.Key.ToString() + ":";
                        foreach (KeyValuePair<uint, uint> pair_child in pair.Value)
                        {
                            val += pair_child.Key.ToString() + ", ";
                        }
                    }
                }
                break;
            case 2: //only value
                {
                    val = " V:";
                    foreach (KeyValuePair<uint, Dictionary<uint, uint>> pair in dict)
                    {
                        val += pair.Key.ToString() + ":";
                        foreach (KeyValuePair<uint, uint> pair_child in pair.Value)
                        {
                            val += pair_child.Value.ToString() + ", ";
                        }
                    }
                }
                break;
        }
        return val;

    }
    
    /// <summary>
    /// Lines are captured only while logFlag is set, that is between LogStoreBegin and LogStoreEnd.
    /// LogStoreShow sends each one through Log, so the usual gates apply, and then empties the
    /// list. LogStoreClear discards the lines without printing.
    /// </summary>
    static List<string> logStore = new List<string>();
    static bool logFlag = false;

    public static void LogStoreBegin()
    {
        logFlag = true;
    }
    public static void LogStoreEnd()
    {
        logFlag = false;
    }

    public static void LogStore(string log)
    {
        if (logFlag)
        {
            logStore.Add(log);
        }
    }

    public static void LogStoreClear()
    {
        logStore.Clear();
    }


    public static void LogStoreShow()
    {
        foreach (var it in logStore)
        {
            LUtil.Log(it);
        }
        logStore.Clear();
    }
    #endregion //test

	#region   编译警告
	/// <summary>
	/// The UseVariable overloads have empty bodies; a call has no effect beyond evaluating its
	/// argument.
	/// </summary>
	static public void UseVariable(object a)
	{
	}
	static public void UseVariable(int a)
	{
	}
	static public void UseVariable(uint a)
	{
	}
	static public void UseVariable(float a)
	{
	}
	static public void UseVariable(string a)
	{
	}
	#endregion   // Warning List

	#region Event 重发忽略
	/// <summary>
	/// Walks the invocation list by hand and calls each handler in its own try, so an exception
	/// from one subscriber is logged and the later subscribers still run. Invoking theEvent
	/// directly would stop at the first exception. A null event does nothing.
	/// </summary>
	public static void RaiseEventsWithExceptionCaching<T>(CommonEventDelegate<T> theEvent, object sender, T argument)
	{
		if (theEvent != null)
		{
			// Manually go through the event's invocation list
			// so we can catch and handle exceptions for each handler separately.
			Delegate[] delegates = theEvent.GetInvocationList();
			
			foreach (Delegate del in delegates)
			{
				var handler = del as CommonEventDelegate<T>;
				
				try
				{
					if (handler != null)
						handler(sender, argument);
				}
				catch (System.Exception ex)
				{
					LUtil.LogError(ex.ToString());
				}
			}
		}
	}
	#endregion //Event
	#region  屏蔽字
	//返回把屏蔽字替换成***后的字串
	public static string AnalysisBySheild(string inTxt)
	{
		// Replaces every occurrence of each shield word from the ECsvShield table with "***", one
		// word at a time in dictionary order, so text changed by an earlier word can affect later
		// matches. E.g. the word "b" turns "abc" into "a***c".
		string res = inTxt;
		Dictionary<string,ECsvBase> tmpDict = LSingleton<MCsv>.Instance.GetSIdDict<ECsvShield>();
		foreach (KeyValuePair<string,ECsvBase> pair in tmpDict)
			res = res.Replace(pair.Key, "***");
		return res;
	}
	//如果输入含有屏蔽字返回true
	public static bool ContainSheild(string inTxt )
	{
		// Ordinal substring test against each shield word that stops at the first hit; no text is
		// changed.
		Dictionary<string,ECsvBase> tmpDict = LSingleton<MCsv>.Instance.GetSIdDict<ECsvShield>();
		foreach (KeyValuePair<string,ECsvBase> pair in tmpDict)
		{
			if (inTxt.Contains(pair.Key))
				return true;
		}
		return false;
	}

    public class GZip
    {
        /// <summary>
        /// The using block finishes the gzip stream, which also closes outStream. ToArray still
        /// works on a closed MemoryStream, so the compressed bytes can be read afterwards.
        /// </summary>
        public static byte[] Zip(byte[] data, CompressionLevel compressLevel = CompressionLevel.DEFAULT_COMPRESSION)
        {
            var outStream = new MemoryStream();
            using (var gzipOutStream = new ICSharpCode.SharpZipLib.GZip.GZipOutputStream(outStream))
            {
                gzipOutStream.SetLevel((int)compressLevel);
                gzipOutStream.Write(data, 0, data.Length);
            }
            return outStream.ToArray();
        }

        public static byte[] UnZip(byte[] data, CompressionLevel compressLevel = CompressionLevel.DEFAULT_COMPRESSION)
        {
            // Inflates the whole gzip stream into memory through StreamUtils.Copy with a 4 KB
            // buffer; corrupt input throws to the caller.
            byte[] writeData = new byte[4096];
            MemoryStream inStream = new MemoryStream(data);
            MemoryStream outStream = new MemoryStream();
            using (ICSharpCode.SharpZipLib.GZip.GZipInputStream zip = new ICSharpCode.SharpZipLib.GZip.GZipInputStream(inStream))
            {
                StreamUtils.Copy(zip, outStream, writeData);
            }
            return outStream.ToArray();
        }
        
        //zip类在强制退出游戏时，如果正在解压数据，unity界面会崩溃。供提取捕获异常
        public static byte[] Decompress(byte[] data)
        {
            // Writes a fixed eight bytes ahead of the caller's data so GZipInputStream can read
            // it. Position is then reset to 0 because the writes left it at the end. The result is
            // the inflated bytes.
            MemoryStream inStream = new MemoryStream();
            inStream.Write(new byte[] { 0x1f, 0x8b, 0x08, 0, 0, 0, 0, 0 }, 0, 8);
            inStream.Write(data, 0, data.Length);
            inStream.Position = 0;
            byte[] writeData = new byte[4096];
            MemoryStream outStream = new MemoryStream();
            using (ICSharpCode.SharpZipLib.GZip.GZipInputStream zip = new ICSharpCode.SharpZipLib.GZip.GZipInputStream(inStream))
            {
                StreamUtils.Copy(zip, outStream, writeData);
            }
            return outStream.ToArray();
        }
    }

    #endregion  //屏蔽字

    #region 随机相关
    /// <summary>
    /// 返回随机数
    /// </summary>
    public class RandomArrayHelper
    {
        /// <summary>
        /// Each helper owns its own System.Random, created once in the constructor and reused for
        /// every call.
        /// </summary>
        readonly System.Random _random;
        public RandomArrayHelper()
        {
            _random = new System.Random();
        }
        /// <summary>
        /// 随机随机数
        /// </summary>
        /// <param name="minNum"></param>
        /// <param name="maxNum"></param>
        /// <returns></returns>
        public int GetRandomInt(int minNum, int maxNum)
        {
            // The upper bound is exclusive, e.g. (0, 3) yields 0, 1 or 2; minNum greater than
            // maxNum throws.
            return _random.Next(minNum, maxNum);
        }
        /// <summary>
        /// 返回值范围为0.0-1.0
        /// </summary>
        /// <returns></returns>
        public double GetRandomDouble()
        {
            // Values lie in [0, 1); 1.0 itself is never returned.
            return _random.NextDouble();
        }

        /// <summary>
        /// 数组混乱
        /// </summary>
        /// <param name="arr"></param>
        public void RandomArray<T>(T[] arr)
        {
            // Makes arr.Length swaps between two independently drawn indices; when both indices
            // match, that step leaves the array unchanged. An empty array is left as is.
            var length = arr.Length;

            for (int i = 0; i < length; i++)
            {
                int rnd = GetRandomInt(0, arr.Length);
                int rndIndex = GetRandomInt(0, arr.Length);
                T temp = arr[rnd];
                arr[rnd] = arr[rndIndex];
                arr[rndIndex] = temp;
            }
        }

    }
    #endregion //随机相关

    #region 颜色
    /// <summary>
    /// Uppercase RRGGBB with no '#' or alpha, each channel truncated, e.g. (1, 0.5, 0) gives
    /// "FF7F00" because 0.5 * 255 = 127.5 becomes 127.
    /// </summary>
    public static string ColorTo16(Color clr)
    {
        string r = "";
        r += ((int)(clr.r * 255)).ToString("X2"); 
        r += ((int)(clr.g * 255)).ToString("X2");
        r += ((int)(clr.b * 255)).ToString("X2");
        return r;
    }
    #endregion //颜色

    #region 数字相关
    /// <summary>
    /// Pushes base-10 digits least significant first; Stack.ToArray returns the last pushed first,
    /// so 305 gives [3,0,5]. Zero gives an empty array, and a negative number gives negative
    /// digits, e.g. -42 gives [-4,-2].
    /// </summary>
    public static int[] NumberToDigit(int num)
    {
        Stack<int> digitSet = new Stack<int>();

        while (num != 0)
        {
            int digit = num % 10;
            num = num / 10;
            digitSet.Push(digit);
        }

        return digitSet.ToArray();

    }

    /// <summary>
    /// True when digitFrom matches the leading digits of num, e.g. [1,2] matches 1234 but not 2123.
    /// An empty digitFrom always matches, and num 0 matches only an empty digitFrom.
    /// </summary>
    public static bool CompareNumberByDigit(int[] digitFrom, int num)
    {
        int[] digitTo = NumberToDigit(num);

        if (digitFrom.Length > digitTo.Length)
        {
            return false;
        }

        for (int i = 0; i < digitFrom.Length; i++)
        {
            if (digitFrom[i] != digitTo[i])
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Looks up the string-table entry "num_" + num, e.g. 3 uses the key "num_3".
    /// </summary>
    public static string NumberToChinese(int num)
    {
        string retStr = "";
        retStr = LSingleton<MCsv>.Instance.Str("num_" + num);
        return retStr;
    }


    #endregion //数字相关

    public class JsonHelpers
    {
        /// <summary>
        /// Returns an empty dictionary when the data has no object part. Keys go through
        /// Convert.ToInt32 and values through ToInt32. The first failure logs and returns null, so
        /// callers must handle both an empty result and null.
        /// </summary>
        public static Dictionary<int, int> JsonDataToDictionary(JsonData j)
        {
            Dictionary<int, int> ret = new Dictionary<int, int>();
            var allParse = true;
            if (j.Inst_Object == null)
                return ret;
            foreach (var p in j.Inst_Object)
            {
                try
                {
                    var key = Convert.ToInt32(p.Key);
                    var val = p.Value.ToInt32();
                    ret[key] = val;
                }
                catch (System.Exception e)
                {
                    LUtil.LogError(e.ToString());
                    allParse = false;
                    break;
                }
            }
            if (allParse)
                return ret;
            return null;
        }

        /// <summary>
        /// Keys become decimal strings because JSON object keys are strings, e.g. {3:7} becomes
        /// {"3":7}, which JsonDataToDictionary reads back.
        /// </summary>
        public static JsonData ToJson(Dictionary<int, int> d)
        {
            JsonData ret = new JsonData();
            foreach (var p in d)
            {
                ret[p.Key.ToString()] = new JsonData(p.Value);
            }
            return ret;
        }
    }


    #region 字符串解析相关
    /// <summary>
    /// Prices within 0.001 of a whole number print with no decimals, others with two. The N format
    /// adds culture group separators, e.g. 12.0004 and 11.9995 both give "12", and 1234.5 gives
    /// "1,234.50" in an English culture.
    /// </summary>
    public static string ToShopPriceString(double price) {
        double floor = Math.Floor(price);
        double ceil = Math.Ceiling(price);
        if (price - floor < 0.001) {
            return floor.ToString("N0");
        }
        if (ceil - price < 0.001) {
            return ceil.ToString("N0");
        }
        return price.ToString("N2");
    } 
    #endregion

    //检查指定UI是否能点
    public static bool IsCanPopButtonUI()
    {
        // Each check returns false as soon as it fails: an active newbie guide, a missing Main or
        // SceneLoader or a scene load in progress, a playing movie, a live UIStory, or a scene
        // type other than City, Purgatory, Expedition or World. The || chain stops before a null
        // Main is dereferenced.
        if (LSingleton<CNewbieGuide>.Instance.CurrentNewbieGuideId > 0) //新手期间不能点击
            return false;

        if (Main.Instance == null
            || Main.Instance.SceneLoader == null
            || Main.Instance.SceneLoader.IsSceneLoading) // 在切换场景时玩家行为不响应
            return false;

        if (LSingleton<CMovie>.Instance.Playing()) //剧情中不能点击界面
            return false;

        //剧情界面中不能点击界面
        if (!CYDATO.UISingleton<UIStory>.Instance.IsDestory()) 
            return false;

        //非炼狱和远征地图内 只有基础场景不能点uibutton
        if (LSingleton<MScene>.Instance.SceneType != ESceneType.City
            && LSingleton<MScene>.Instance.SceneType != ESceneType.Purgatory
            && LSingleton<MScene>.Instance.SceneType != ESceneType.Expedition
            && LSingleton<MScene>.Instance.SceneType != ESceneType.World)
            return false;


        return true;
    }

	#region MD5
	/// <summary>
	/// Hashes content in 4 KB blocks across frames and reports progress through OnMD5.
	/// </summary>
	public class MD5
	{
		
		public delegate void OnMD5(float progress);
		
		/// <summary>
		/// Binds the parameters to content with no file name, so the hash reads from memory, and
		/// starts the coroutine on attachObject. The caller polls c.MD5StringResult: null while
		/// running, string.Empty after a read error, and lowercase hex once finished.
		/// </summary>
		public static Coroutine Compute(MonoBehaviour attachObject, byte[] content, out ComputeMD5Parameters c, OnMD5 callback)
		{
			c = new ComputeMD5Parameters(null,content);
			return attachObject.StartCoroutine(computeMD5(c, callback));
		}
		
		private static IEnumerator computeMD5(ComputeMD5Parameters md5Result, OnMD5 callback)
		{
			byte[] read_bytes = new byte[4096];
			byte[] result_bytes = new byte[4096];
			int blockupdate;
			int once_read;
			long length = 0;
			long read_length = 0;
			Stream stream = null;
			System.Security.Cryptography.MD5 md5 = null;

			using (stream = md5Result.CreateReadStream())
			using (md5 = System.Security.Cryptography.MD5.Create())
			{
				length = stream.Length;
				try
				{
					// One block is read ahead before the loop so each pass knows whether the block
					// it is about to hash is the last one.
					once_read = stream.Read(read_bytes, 0, read_bytes.Length);
					read_length += once_read;
				}
				catch (Exception)
				{
					md5Result.MD5StringResult = string.Empty;
					yield break;
				}			
				
				while (true)
				{
					try
					{
						// Each pass swaps buffers, hashes the block read previously and reads the
						// next one into the other buffer. A zero-length next read sends the held
						// block to TransformFinalBlock; otherwise it goes to TransformBlock. E.g.
						// 5000 bytes: 4096 hashed as a block, then 904 as the final block. Empty
						// content hashes zero bytes as the final block.
						blockupdate = once_read;
						byte[] t = result_bytes; result_bytes = read_bytes; read_bytes = t;
						once_read = stream.Read(read_bytes, 0, read_bytes.Length);
						read_length += once_read;
						if (once_read == 0)
						{
							md5.TransformFinalBlock(result_bytes, 0, blockupdate);
						}
						else
						{
							md5.TransformBlock(result_bytes, 0, blockupdate, result_bytes, 0);
						}
						// Progress is bytes read over stream length, so it reaches 1 in the pass
						// that finds the end. Empty content divides 0 by 0, which is NaN in float
						// arithmetic, before the closing callback reports 1.
						float progress = ( (float)read_length / (float)length );
						
						// Add progress...
						if(callback != null)
							callback(progress);
					}
					catch (Exception)
					{
						md5Result.MD5StringResult = string.Empty;
						yield break;
					}
					// Yields once per block so hashing spreads over frames. The end test comes
					// after the yield, so finishing costs one extra frame.
					yield return null;
					
					if (once_read == 0)
						break;
				}
				
				byte[] hash = md5.Hash;
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < hash.Length; ++i)
				{
					// Each byte becomes base-16 text padded to two characters, e.g. 10 gives "0a".
					sb.Append(System.Convert.ToString(hash[i], 16).PadLeft(2, '0'));
				}
				md5Result.MD5StringResult = sb.ToString().ToLower();
				if(callback != null)
					callback(1.0f);
				
				if (null != stream) stream.Close();
				if (null != md5) md5.Clear();
				yield break;
			}
		}
		
		/// <summary>
		/// Carries the input source and the result slot shared between Compute's caller and the
		/// running coroutine.
		/// </summary>
		public class ComputeMD5Parameters
		{
			private string fileName_;
			private byte[] bytes_;
			
			private string md5StringResult_;
			
			public string MD5StringResult
			{
				get
				{
					return md5StringResult_;
				}
				set
				{
					md5StringResult_ = value;
				}
			}
			
			public ComputeMD5Parameters(string fileName, byte[] b)
			{
				fileName_= fileName;
				bytes_ = b;
				md5StringResult_ = null;
			}
			
			/// <summary>
			/// A non-empty file name takes precedence over the byte array; the returned stream is
			/// disposed by computeMD5's using block.
			/// </summary>
			public Stream CreateReadStream()
			{
				if(!string.IsNullOrEmpty(fileName_))
					return File.OpenRead(fileName_);
				else
					return new MemoryStream(bytes_);
			}
		}
	}
	#endregion //MD5
	#region 文件压缩
	#region ZIP  必须放到同一文件 C# Coroutine Support
	public class Zip
	{
		
		public delegate void UpdatePercent(float f);

		/// <summary>
		/// Resolves folder (the current directory when empty) and path to full paths. root gets a
		/// trailing separator so "out" cannot match "outside/x". An ordinal, case-sensitive prefix
		/// test then decides, e.g. root "/d/out/" with entry "../x" resolves to "/d/x" and is
		/// rejected.
		/// </summary>
		private static bool IsInsideFolder(string folder, string path)
		{
			string root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
			if (!root.EndsWith("\\") && !root.EndsWith("/"))
				root += System.IO.Path.DirectorySeparatorChar;
			string full = System.IO.Path.GetFullPath(path);
			return full.StartsWith(root, StringComparison.Ordinal);
		}

		/// <summary>
		/// Coroutine over a ZipFile, with password applied when given. Directory entries are
		/// skipped, since folders are created from file paths. Entries resolving outside outFolder
		/// are logged and skipped. Any other exception logs and ends the whole extraction. Skipped
		/// entries continue without yielding; each written file yields once.
		/// </summary>
		public static System.Collections.IEnumerator ExtractZipFile(System.IO.Stream fs, string password, string outFolder, UpdatePercent updatePercent)
		{
			using (var zf = new ZipFile(fs))
			{
				if (!string.IsNullOrEmpty(password))
				{
					zf.Password = password;   //zip压缩文件密码
				}
				byte[] writeData = new byte[4096];
				
				float total = zf.Count;
				float current = 0;
				
				foreach (ZipEntry zipEntry in zf)
				{
					try
					{
						if (!zipEntry.IsFile)
						{
							//忽略目录
							current++;
							continue;
						}
						
						String entryFileName = zipEntry.Name;  //压缩文件中文件的名字
						
						System.IO.Stream zipStream = zf.GetInputStream(zipEntry);  //压缩文件
						var fullZipToPath = System.IO.Path.Combine(outFolder, entryFileName);  //解压后文件完整路径
						if (!IsInsideFolder(outFolder, fullZipToPath))
						{
							LUtil.LogError("Zip entry outside target folder: " + entryFileName);
							current++;
							continue;
						}
						// Data is written under the name plus "_" and moved onto the final name
						// with IO.MoveFile only after the writer is closed.
						var fullZipToPathTmp = fullZipToPath + "_";
						var directoryName = System.IO.Path.GetDirectoryName(fullZipToPath); //文件所在目录名
						// GetDirectoryName can return an empty string for a bare relative name,
						// and CreateDirectory rejects that, so the length test guards the call.
						if (directoryName.Length > 0) System.IO.Directory.CreateDirectory(directoryName); //如果解压后文件的目的地文件夹不存在则新建
						using (System.IO.FileStream streamWriter = System.IO.File.Create(fullZipToPathTmp))
						{
							StreamUtils.Copy(zipStream, streamWriter, writeData);
						}
						
		                LUtil.IO.MoveFile(fullZipToPathTmp, fullZipToPath);
						
						current++;
						
						//Update Percent here
						if(updatePercent != null && total != 0)
							updatePercent((float)current / total);
					}
					catch (System.Exception ex)
					{
						LUtil.LogError(ex.ToString());
						break;
					}
					
					yield return null;
				}
			}
		}

        /// <summary>
        /// Streams through ZipInputStream and considers only entries whose names start with
        /// "asset". Output paths are outFolder + entry name by plain concatenation, so outFolder
        /// must end in a separator; Verify only logs when it does not. fileNum is the caller's
        /// expected total for progress.
        /// </summary>
        public static System.Collections.IEnumerator ExtractZipFile_Ext(string filePath, int fileNum, bool needToSkipFile, string password, string outFolder, UpdatePercent updatePercent)
        {
            LUtil.Verify(!string.IsNullOrEmpty(outFolder) && LUtil.PathUtil.IsEndWithSeperator(outFolder), "Error obb extra path");

            using (ZipInputStream zipFile = new ZipInputStream(File.OpenRead(filePath)))
            {
                ZipEntry theEntry = null;
                int size = 2048 * 5;
                float total = fileNum;
                float current = 0;

                byte[] data = new byte[size];

                while ((theEntry = zipFile.GetNextEntry()) != null)
                {
                    try
                    {
                        // Skipped, existing or directory entries hit continue inside the try and
                        // so do not yield, while entries without the "asset" prefix reach the
                        // yield below and cost one frame each.
                        if (!string.IsNullOrEmpty(theEntry.Name) && theEntry.Name.StartsWith("asset"))
                        {
                            if (!IsInsideFolder(outFolder, outFolder + theEntry.Name))
                            {
                                LUtil.LogError("Zip entry outside target folder: " + theEntry.Name);
                                ++current;
                                continue;
                            }

                            // With needToSkipFile, a file already on disk is left untouched but
                            // still counted toward progress.
                            if (needToSkipFile && File.Exists(outFolder + theEntry.Name))
                            {
                                ++current;
                                continue;
                            }

                            if (theEntry.IsDirectory)
                            {
                                ++current;
                                Directory.CreateDirectory(outFolder + theEntry.Name);
                                continue;
                            }

                            using (FileStream streamWriter = File.Create(outFolder + theEntry.Name))
                            {
                                while (true)
                                {
                                    int readSize = zipFile.Read(data, 0, size);
                                    if (readSize > 0)
                                    {
                                        streamWriter.Write(data, 0, readSize);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }

                                ++current;

                                if (updatePercent != null && total != 0)
                                {
                                    updatePercent((float)current / total);
                                }
                            }

                            
                        }
                    }
                    catch (System.Exception ex)
                    {
                        LUtil.LogError(ex.ToString());
                        break;
                    }
                    
                    yield return null;
                } 
            }
        }
	}
	#endregion //ZIP
	#endregion //文件压缩

    #region 路径管理器
    /// <summary>
    /// 求相对路径
    /// </summary>
    public class PathUtil
    {
	    /// <summary>
	    /// Rooted paths go through Uri.LocalPath, which turns file-URI forms into local paths.
	    /// Backslashes then become '/', "//" becomes '/' and percent escapes are decoded, e.g.
	    /// "a\b%20c" gives "a/b c". If any step throws, the error is logged and the raw path is
	    /// returned with only its escapes decoded.
	    /// </summary>
	    public static string Normalize(string path)
	    {
		    try
		    {
			    // 将绝对路径拆分
			    string newPath = null;
			    if (Path.IsPathRooted(path))
			    {
				    newPath = new Uri(path).LocalPath; // 去掉file://
			    }
			    else
			    {
				    // Relative path
				    newPath = path;
			    }
			    newPath = newPath.Replace('\\', '/').Replace("//", "/");

			    // 将%20之类的替换
			    return Uri.UnescapeDataString(newPath);
		    }
		    catch (Exception e)
		    {
			    LUtil.LogError(e.ToString());
		    }
		    return Uri.UnescapeDataString(path);
	    }

	    public static bool IsEndWithSeperator(string dir)
	    {
		    if (!dir.EndsWith("\\") && !dir.EndsWith("/"))
			    return false;
		    return true;
	    }

	    /// <summary>
	    /// A missing separator is added as a backslash, whatever the platform.
	    /// </summary>
	    public static string EnsureEndWithPathSeperator(string dir)
	    {
		    if (!IsEndWithSeperator(dir))
		    {
			    return dir + "\\";
		    }
		    return dir;
	    }
	    /// <summary>
	    /// RootUri adds a trailing separator so MakeRelativeUri treats the root as a folder. The
	    /// relative URI comes back escaped and Normalize decodes it, e.g. root "C:\proj" with
	    /// "C:\proj\a\b.txt" gives "a/b.txt".
	    /// </summary>
	    public static string GetRelative(string root, string pathFull)
	    {
		    return GetRelative(new RootUri(root), pathFull);
	    }

	    /// <summary>
	    /// Relative inputs are returned unchanged; only rooted paths are made relative to
	    /// ProjectPath.
	    /// </summary>
	    public static string GetRelativeToProject(string path)
	    {
		    if (Path.IsPathRooted(path))
			    return GetRelative(ProjectPath, path);
		    return path;
	    }

	    public static string GetRelative(RootUri root, string pathFull)
	    {
		    string relativeUri = root.Root.MakeRelativeUri(new Uri(pathFull)).ToString();
		    return Normalize(relativeUri);
	    }

	    /// <summary>
	    /// A rooted relativePath is returned as given, without Normalize; otherwise it is joined to
	    /// root and normalised.
	    /// </summary>
	    public static string GetFullPath(string root, string relativePath)
	    {
		    if (Path.IsPathRooted(relativePath))
			    return relativePath;

		    return Normalize(Path.Combine(EnsureEndWithPathSeperator(root), relativePath));
	    }

	    /// <summary>
	    /// Cache shared by CurrentProcssDirectory and CurrentModuleDirectory: whichever is read
	    /// first fills it, and the other property then returns that same value.
	    /// </summary>
	    private static string currentProcssDirectory_ = null;

	    public static string CurrentProcssDirectory
	    {
		    get
		    {
			    if (currentProcssDirectory_ != null)
				    return currentProcssDirectory_;

			    var curr = Process.GetCurrentProcess();
			    // The two appended backslashes pass through Normalize, which turns them into
			    // slashes and collapses the pair, so the cached path ends with a single '/'.
			    currentProcssDirectory_ = Normalize( Path.GetDirectoryName ( curr.MainModule.FileName ) + "\\\\" );
			    return currentProcssDirectory_;
		    }
	    }

	    public static string CurrentModuleDirectory
	    {
		    get
		    {
			    if (currentProcssDirectory_ != null)
				    return currentProcssDirectory_;

			    currentProcssDirectory_ = Normalize( Path.GetDirectoryName ( getAssemblyPath() ) + "\\\\" );
			    return currentProcssDirectory_;
		    }
	    }

	    /// <summary>
	    /// Returns the file name of the first module in the current process's module list.
	    /// </summary>
	    static string getAssemblyPath()
	    {
		    var curr = Process.GetCurrentProcess();
		    return  curr.Modules[0].FileName ;
	    }

	    public static void GetFullPathRelativeToModule(ref string inputPath)
	    {
		    inputPath = GetFullPathRelativeToModule(inputPath);
	    }

	    /// <summary>
	    /// Relative inputs are joined to CurrentModuleDirectory and resolved through Uri.LocalPath,
	    /// which collapses "." and ".." segments; doubled backslashes are then reduced to one.
	    /// Rooted inputs are returned unchanged.
	    /// </summary>
	    public static  string GetFullPathRelativeToModule(string inputPath)
	    {
		    if (!Path.IsPathRooted(inputPath))
		    {
			    string p = new Uri( Path.Combine(CurrentModuleDirectory, inputPath) ).LocalPath;
			    return p.Replace("\\\\", "\\");
		    }
		    return inputPath;
	    }

	    /// <summary>
	    /// Compares after Normalize and lowercasing, so "A\b" equals "a/B".
	    /// </summary>
	    public static bool Equals(string pathA, string pathB)
	    {
		    return string.Equals(Normalize(pathA).ToLower(), Normalize(pathB).ToLower());
	    }

	    /// <summary>
	    /// Makes the path end with the platform's main separator: a missing one is appended and a
	    /// trailing alternate separator is replaced. Null or empty input is returned as is.
	    /// </summary>
	    public static string GetWithBackslash(string path)
	    {
		    if (string.IsNullOrEmpty(path))
		    {
			    return path;
		    }
		    var lastChar = path[path.Length - 1];
		    if (lastChar !=  Path.DirectorySeparatorChar && lastChar != Path.AltDirectorySeparatorChar)
		    {
			    path += Path.DirectorySeparatorChar;
		    }
		    else if (lastChar == Path.AltDirectorySeparatorChar)
		    {
			    path = path.Remove(path.Length - 1);
			    path += Path.DirectorySeparatorChar;
		    }

		    return path;
	    }

	    /// <summary>
	    /// TrimEnd removes every trailing copy of the last character only, e.g. "a//" gives "a".
	    /// </summary>
	    public static string GetWithoutBackslash(string path)
	    {
		    if (string.IsNullOrEmpty(path))
		    {
			    return path;
		    }
		    var lastChar = path[path.Length - 1];
		    if (lastChar ==  Path.DirectorySeparatorChar || lastChar == Path.AltDirectorySeparatorChar)
		    {
			    return path.TrimEnd(lastChar);
		    }
		    return path;
	    }

	    /// <summary>
	    /// Strips a trailing separator before testing and creating the folder; errors are logged
	    /// rather than thrown.
	    /// </summary>
	    public static void EnsureDirectoryExist(string path)
	    {
		    try
		    {
			    var dirpath = GetWithoutBackslash(path);
			    if (!Directory.Exists(dirpath))
			    {
				    Directory.CreateDirectory(dirpath);
			    }
		    }
		    catch (Exception e)
		    {
                LUtil.LogError(e.ToString());
		    }
	    }

	    /// <summary>
	    /// Cuts the length of "Assets" off the end of Application.dataPath, leaving the project
	    /// folder with its trailing slash, e.g. "/p/Assets" gives "/p/".
	    /// </summary>
	    static string getProjectPath()
	    {
		    string kResourcesSubDir = "Assets";

		    return Application.dataPath.Substring( 0, Application.dataPath.Length - kResourcesSubDir.Length );
	    }

	    /// <summary>
	    /// Computed once, when PathUtil's static fields are initialised, and then served unchanged
	    /// by ProjectPath.
	    /// </summary>
	    static string projectPath_ = getProjectPath();
	    public static string ProjectPath
	    {
		    get
		    {
			    return projectPath_;
		    }
	    }

	    /// <summary>
	    /// Wraps a root folder as a Uri that always ends in a separator, so relative-path
	    /// calculations treat it as a directory rather than a file.
	    /// </summary>
	    public struct RootUri
	    {
		    public Uri Root;
		    public RootUri(string rootPath)
		    {
			    Root = new Uri(EnsureEndWithPathSeperator(rootPath));
		    }
	    }

	    public static string GetResourcesPathInEditor()
	    {
		    return string.Empty;
	    }
    }

    #endregion //路径管理器

}
