// Stands in for the Unity engine: Resources (files under <dataPath>/Resources), AsyncOperation, AssetBundle.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed partial class Resources
	{
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		static readonly string[] s_textExt = { "", ".txt", ".json", ".bytes", ".csv", ".xml", ".htm", ".html", ".yaml", ".fnt", ".lua" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			Type type = systemTypeInstance ?? typeof(Object);
			string key = path + "|" + type.FullName;
			Object cached;
			lock (s_cache) { if (s_cache.TryGetValue(key, out cached) && cached) return cached; }
			Object o = null;
			foreach (string file in Files(path))
			{
				o = LoadFile(file, type);
				if (o != null) break;
			}
			if (o != null) lock (s_cache) s_cache[key] = o;
			return o;
		}
		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		/// <summary>
		/// The asset is loaded synchronously before the request is built, so the request is already
		/// done when it is returned. Unity loads in the background, and isDone starts out false.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest(Load(path, type)); }
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type type)
		{
			List<Object> l = new List<Object>();
			string dir = Root + "/" + path;
			if (!Directory.Exists(dir)) { Object o = Load(path, type); if (o != null) l.Add(o); return l.ToArray(); }
			foreach (string f in Directory.GetFiles(dir))
			{
				if (f.EndsWith(".meta")) continue;
				Object o = LoadFile(f, type);
				if (o != null) l.Add(o);
			}
			return l.ToArray();
		}
		public static T[] LoadAll<T>(string path) where T : Object
		{
			Object[] a = LoadAll(path, typeof(T));
			T[] r = new T[a.Length];
			for (int i = 0; i < a.Length; i++) r[i] = (T)a[i];
			return r;
		}
		/// <summary>
		/// Nothing is freed in this stub, and the returned operation is already done, whereas Unity
		/// unloads assets that are no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return AsyncOperation.Done(); }
		/// <summary>
		/// The empty body leaves the asset untouched, whereas Unity frees the asset's memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		/// <summary>
		/// Only GameObjects and components reachable from EngineHost.Live are searched, whereas
		/// Unity also returns loaded assets and prefabs.
		/// </summary>
		public static Object[] FindObjectsOfTypeAll(Type type) { return Object.FindAllOf(type, true); }
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			Object[] a = Object.FindAllOf(typeof(T), true);
			T[] r = new T[a.Length];
			for (int i = 0; i < a.Length; i++) r[i] = (T)a[i];
			return r;
		}

		static string Root { get { return Application.dataPath + "/Resources"; } }

		// files whose name without extension is the last part of path (exact case first)
		static IEnumerable<string> Files(string path)
		{
			path = path.Replace('\\', '/').Trim('/');
			string full = Root + "/" + path;
			string dir = Path.GetDirectoryName(full), baseName = Path.GetFileName(full);
			if (!Directory.Exists(dir)) yield break;
			List<string> exact = new List<string>(), loose = new List<string>();
			foreach (string f in Directory.GetFiles(dir))
			{
				if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
				string n = Path.GetFileName(f), stem = Path.GetFileNameWithoutExtension(f);
				if (n == baseName || stem == baseName) exact.Add(f);
				else if (string.Equals(n, baseName, StringComparison.OrdinalIgnoreCase) || string.Equals(stem, baseName, StringComparison.OrdinalIgnoreCase)) loose.Add(f);
			}
			foreach (string f in exact) yield return f;
			foreach (string f in loose) yield return f;
		}

		/// <summary>
		/// Unity returns the real imported asset. This stub gives a decoded Texture2D for image
		/// files, raw bytes for text files, a placeholder GameObject carrying the components listed
		/// in a prefab file, and a blank object of the matching or requested type for anything
		/// else.
		/// </summary>
		static Object LoadFile(string file, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			string name = Path.GetFileNameWithoutExtension(file);
			Type kind;
			switch (ext)
			{
				case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd": case ".bmp": case ".gif": case ".exr": kind = typeof(Texture2D); break;
				case ".prefab": case ".fbx": case ".obj": kind = typeof(GameObject); break;
				case ".ttf": case ".otf": case ".fontsettings": kind = typeof(Font); break;
				case ".mat": kind = typeof(Material); break;
				case ".shader": kind = typeof(Shader); break;
				case ".wav": case ".mp3": case ".ogg": case ".aif": case ".aiff": kind = typeof(AudioClip); break;
				case ".anim": kind = typeof(AnimationClip); break;
				case ".mp4": case ".mov": case ".ogv": kind = typeof(MovieTexture); break;
				case ".asset": kind = null; break;
				default: kind = Array.IndexOf(s_textExt, ext) >= 0 ? typeof(TextAsset) : null; break;
			}
			if (kind == typeof(TextAsset))
			{
				if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
				return new TextAsset(name, File.ReadAllBytes(file));
			}
			if (kind == typeof(Texture2D) && type.IsAssignableFrom(typeof(Texture2D)))
			{
				Texture2D t = new Texture2D();
				t.name = name;
				t.LoadImage(File.ReadAllBytes(file));
				return t;
			}
			if (kind == typeof(GameObject) && (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type)))
			{
				GameObject go = Placeholders.Prefab(name, typeof(Component).IsAssignableFrom(type) ? type : null);
				// a placeholder prefab names the components it carries (UnityEngine's, or another
				// loaded library's such as NGUI's UIAtlas)
				Placeholders.Carry(go, Placeholders.Listed(File.ReadAllBytes(file)));
				return typeof(Component).IsAssignableFrom(type) ? (Object)go.GetComponent(type) : go;
			}
			if (kind != null && type.IsAssignableFrom(kind)) return Placeholders.Blank(kind, name);
			if (kind == null && type != typeof(Object) && !type.IsAbstract) return Placeholders.Blank(type, name);
			return null;
		}
	}

	// Blank assets of a requested type, for asset bundles and Resources.
	internal static class Placeholders
	{
		// the lines after a placeholder file's first ("placeholder ...") name what it holds
		internal static string[] Listed(byte[] data)
		{
			string[] lines = System.Text.Encoding.UTF8.GetString(data ?? new byte[0]).Split('\n');
			if (!lines[0].StartsWith("placeholder")) return new string[0];
			List<string> names = new List<string>();
			for (int i = 1; i < lines.Length; i++) if (lines[i].Trim() != "") names.Add(lines[i].Trim());
			return names.ToArray();
		}

		// adds the named UnityEngine components a placeholder prefab carries
		internal static void Carry(GameObject go, IEnumerable<string> components)
		{
			foreach (string component in components)
			{
				Type t = typeof(Object).Assembly.GetType("UnityEngine." + component);
				foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies()) if (t == null) t = a.GetType(component);
				if (t == null || go.GetComponent(t) != null) continue;
				Renderer r = go.AddComponent(t) as Renderer;
				if (r != null) r.sharedMaterial = new Material();
			}
		}

		internal static GameObject Prefab(string name, Type component)
		{
			GameObject go = new GameObject(name, true);
			if (component != null && component != typeof(Transform) && !component.IsAbstract) go.AddComponent(component);
			return go;
		}

		internal static Object Blank(Type type, string name)
		{
			if (type == null || type == typeof(Object) || type == typeof(GameObject)) return Prefab(name, null);
			if (typeof(Component).IsAssignableFrom(type)) return type.IsAbstract ? null : Prefab(name, type).GetComponent(type);
			Object o;
			if (type == typeof(Texture)) o = new Texture2D();
			else if (type == typeof(TextAsset)) o = new TextAsset("");
			else if (type == typeof(Material)) o = new Material();
			else if (type == typeof(Font)) o = new Font();
			else if (type == typeof(Shader)) o = new Shader(name);
			else if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
			else
			{
				try { o = (Object)Activator.CreateInstance(type, true); }
				catch (Exception) { return null; }
			}
			o.name = name;
			return o;
		}
	}

	public partial class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Every operation here is complete from construction, so progress is always 1 and
		/// allowSceneActivation has no effect, whereas Unity's operations run over several frames
		/// and stop short of activation while allowSceneActivation is false.
		/// </summary>
		internal bool m_done = true;
		public bool isDone { get { return m_done; } }
		public float progress { get { return m_done ? 1f : 0f; } }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
		internal static AsyncOperation Done() { return new AsyncOperation(); }
	}

	public sealed partial class ResourceRequest : AsyncOperation
	{
		readonly Object m_asset;
		internal ResourceRequest(Object asset) { m_asset = asset; }
		public Object asset { get { return m_asset; } }
	}

	public sealed partial class AssetBundleCreateRequest : AsyncOperation
	{
		readonly AssetBundle m_bundle;
		internal AssetBundleCreateRequest(AssetBundle b) { m_bundle = b; }
		public AssetBundle assetBundle { get { return m_bundle; } }
	}

	public sealed partial class AssetBundleRequest : AsyncOperation
	{
		readonly Object m_asset;
		internal AssetBundleRequest(Object asset) { m_asset = asset; }
		public Object asset { get { return m_asset; } }
		public Object[] allAssets { get { return m_asset == null ? new Object[0] : new Object[] { m_asset }; } }
	}

	// A bundle holds blank placeholders of whatever is asked of it.
	public sealed partial class AssetBundle : Object
	{
		readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>();
		// a placeholder bundle file names the assets it holds, a line each: the name, then the
		// UnityEngine components a prefab of that name carries (the ground's MeshCollider)
		readonly string[] m_names = new string[0];
		readonly Dictionary<string, string[]> m_carries = new Dictionary<string, string[]>();
		internal AssetBundle(string name) { this.name = name ?? ""; }
		internal AssetBundle(string name, byte[] data) : this(name)
		{
			m_names = Placeholders.Listed(data);
			for (int i = 0; i < m_names.Length; i++)
			{
				string[] words = m_names[i].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				m_names[i] = words[0];
				m_carries[words[0]] = new ArraySegment<string>(words, 1, words.Length - 1).ToArray();
			}
		}
		public AssetBundle() { }

		// the main asset is the first one a placeholder bundle file names
		public Object mainAsset { get { return Load(m_names.Length > 0 ? m_names[0] : name, typeof(GameObject)); } }
		/// <summary>
		/// Always true in this stub, whereas Unity returns true only for assets the bundle holds.
		/// </summary>
		public bool Contains(string n) { return true; }
		public Object Load(string n) { return Load(n, typeof(Object)); }
		/// <summary>
		/// Any name gives a blank placeholder of the requested type, cached per name and type,
		/// whereas Unity returns null for a name the bundle lacks.
		/// </summary>
		public Object Load(string n, Type type)
		{
			string key = n + "|" + (type ?? typeof(Object)).FullName;
			Object o;
			if (m_assets.TryGetValue(key, out o) && o) return o;
			o = Placeholders.Blank(type, Path.GetFileNameWithoutExtension(n ?? ""));
			string[] carries;
			if (o is GameObject && m_carries.TryGetValue(n ?? "", out carries)) Placeholders.Carry((GameObject)o, carries);
			m_assets[key] = o;
			return o;
		}
		public T Load<T>(string n) where T : Object { return Load(n, typeof(T)) as T; }
		public Object LoadAsset(string n) { return Load(n, typeof(Object)); }
		public Object LoadAsset(string n, Type type) { return Load(n, type); }
		public T LoadAsset<T>(string n) where T : Object { return Load(n, typeof(T)) as T; }
		public AssetBundleRequest LoadAsync(string n, Type type) { return new AssetBundleRequest(Load(n, type)); }
		public AssetBundleRequest LoadAssetAsync(string n, Type type) { return new AssetBundleRequest(Load(n, type)); }
		public AssetBundleRequest LoadAssetAsync(string n) { return new AssetBundleRequest(Load(n, typeof(Object))); }
		/// <summary>
		/// Only the main asset is returned, whereas Unity returns every asset in the bundle.
		/// </summary>
		public Object[] LoadAll() { return new Object[] { mainAsset }; }
		public Object[] LoadAll(Type type) { return m_names.Length == 0 ? new Object[] { Load(name, type) } : Array.ConvertAll(m_names, n => Load(n, type)); }
		public Object[] LoadAllAssets() { return LoadAll(); }
		/// <summary>
		/// This stub always returns an empty array, whereas Unity lists the bundle's asset names.
		/// </summary>
		public string[] GetAllAssetNames() { return new string[0]; }
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (Object o in m_assets.Values) if (o) Object.DestroyImmediate(o);
			m_assets.Clear();
			m_destroyed = true;
		}

		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary) { return new AssetBundleCreateRequest(new AssetBundle("bundle", binary)); }
		public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return new AssetBundle("bundle", binary); }
		public static AssetBundle CreateFromFile(string path) { return File.Exists(path) ? new AssetBundle(Path.GetFileNameWithoutExtension(path), File.ReadAllBytes(path)) : null; }
		public static AssetBundle LoadFromFile(string path) { return CreateFromFile(path); }
		public static AssetBundle LoadFromMemory(byte[] binary) { return new AssetBundle("bundle", binary); }
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return CreateFromMemory(binary); }
	}
}
