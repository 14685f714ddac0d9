using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the game's art: role, item and effect prefabs from their bundles (asset/role/,
/// asset/item/, asset/effect/), UI atlases and textures (asset/ui/) and local Resources assets.
/// Where the art is missing a blank placeholder of the expected kind stands in, so the game runs
/// without it. Loads of prefabs answer through the callback on a later frame, keyed by the names
/// asked for.
/// </summary>
public class AssetLoader : MonoBehaviour
{
	public delegate void LoadCallback(Dictionary<string, UnityEngine.Object> objs);

	private AssetsDepsManager roleDeps_ = new AssetsDepsManager();
	private AssetsDepsManager effectDeps_ = new AssetsDepsManager();
	private AssetsDepsManager itemDeps_ = new AssetsDepsManager();

	private Dictionary<string, UnityEngine.Object> uiAssets_ = new Dictionary<string, UnityEngine.Object>();
	private Dictionary<string, UnityEngine.Object> placeholders_ = new Dictionary<string, UnityEngine.Object>();
	private HashSet<string> atlasNames_ = null;
	private Transform placeholderRoot_ = null;

	/// <summary>
	/// Reads the dependency lists of the role, effect and item folders.
	/// </summary>
	public void Init()
	{
		roleDeps_.Init(SConfig.LocalCharacterAssetDir, AssetType.Role);
		effectDeps_.Init(SConfig.LocalEffectAssetDir, AssetType.Effect);
		itemDeps_.Init(SConfig.LocalItemAssetDir, AssetType.Item);
	}

	/// <summary>
	/// Maps the shaders already loaded by name, for the prefabs' materials to be rebound to.
	/// </summary>
	public IEnumerator InitShader()
	{
		UnityEngine.Object[] mats = Resources.FindObjectsOfTypeAll(typeof(Material));
		for (int i = 0; i < mats.Length; i++)
		{
			Material mat = mats[i] as Material;
			if (mat == null || mat.shader == null || string.IsNullOrEmpty(mat.shader.name))
			{
				continue;
			}
			if (!NewAssetBundleManager.ShaderMap.ContainsKey(mat.shader.name))
			{
				NewAssetBundleManager.ShaderMap.Add(mat.shader.name, mat.shader);
			}
		}
		yield break;
	}

	public void LoadCharacter(string[] names, LoadCallback callback)
	{
		StartCoroutine(loadPrefabs(SConfig.LocalCharacterAssetDir, roleDeps_, names, callback));
	}

	public void LoadItem(string[] names, LoadCallback callback, bool isAsync = true)
	{
		StartCoroutine(loadPrefabs(SConfig.LocalItemAssetDir, itemDeps_, names, callback));
	}

	public void LoadEffect(string[] names, LoadCallback callback, bool isAsync = true)
	{
		StartCoroutine(loadPrefabs(SConfig.LocalEffectAssetDir, effectDeps_, names, callback));
	}

	/// <summary>
	/// A UI asset by name, at once: for an atlas a GameObject carrying a UIAtlas, else a texture.
	/// Loaded assets are kept until ClearUiAssets or Clear.
	/// </summary>
	public UnityEngine.Object LoadUI(string name, bool isLoadBack = false)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		UnityEngine.Object obj;
		if (uiAssets_.TryGetValue(name, out obj) && obj != null)
		{
			return obj;
		}
		bool isAtlas = IsAtlas(name);
		obj = loadBundle(SConfig.LocalUIAssetDir, name, null);
		if (isAtlas && (!(obj is GameObject) || ((GameObject)obj).GetComponent<UIAtlas>() == null))
		{
			obj = null;
		}
		else if (!isAtlas && !(obj is Texture))
		{
			obj = null;
		}
		if (obj == null)
		{
			obj = isAtlas ? placeholder(name, typeof(UIAtlas)) : placeholder(name, typeof(Texture2D));
			if (isAtlas)
			{
				obj = ((UIAtlas)obj).gameObject;
			}
		}
		uiAssets_[name] = obj;
		return obj;
	}

	/// <summary>
	/// An asset of the local Resources folder (e.g. "Download/Loading_juhua_000" as a texture),
	/// or a blank one of the asked type when it is missing.
	/// </summary>
	public UnityEngine.Object LoadLocalUI(string path, Type t)
	{
		UnityEngine.Object obj = Resources.Load(path, t);
		if (obj != null)
		{
			return obj;
		}
		return placeholder(path, t);
	}

	/// <summary>
	/// Drops the UI assets kept for the scene being left.
	/// </summary>
	public void ClearUiAssets(ESceneType sceneType)
	{
		uiAssets_.Clear();
	}

	public void Clear()
	{
		uiAssets_.Clear();
	}

	/// <summary>
	/// True for names of Atlas.csv, atlas names of the icon tables, and names ending in "Atlas".
	/// </summary>
	private bool IsAtlas(string name)
	{
		if (name.EndsWith("Atlas"))
		{
			return true;
		}
		// The tables are there only once the resource check is done.
		if (atlasNames_ == null && GlobalStates.IsDownloaded)
		{
			atlasNames_ = new HashSet<string>();
			foreach (string key in LSingleton<MCsv>.Instance.GetSIdDict<ECsvAtlas>().Keys)
			{
				atlasNames_.Add(key);
			}
			foreach (ECsvBase b in LSingleton<MCsv>.Instance.GetDict<ECsvAtlas_Icon>("Atlas_Icon").Values)
			{
				ECsvAtlas_Icon icon = b as ECsvAtlas_Icon;
				if (icon != null && !string.IsNullOrEmpty(icon.atlas))
				{
					atlasNames_.Add(icon.atlas);
				}
			}
		}
		return atlasNames_ != null && atlasNames_.Contains(name);
	}

	private IEnumerator loadPrefabs(string dir, AssetsDepsManager deps, string[] names, LoadCallback callback)
	{
		Dictionary<string, UnityEngine.Object> result = new Dictionary<string, UnityEngine.Object>();
		if (names != null)
		{
			foreach (string name in names)
			{
				if (name == null || result.ContainsKey(name))
				{
					continue;
				}
				AssetData data = null;
				PrefabDepsIndexs indexs;
				if (deps.PrefabDepsDataMap.TryGetValue(name, out indexs))
				{
					data = indexs;
				}
				else if (!string.IsNullOrEmpty(FileList.QueryResourcePath(dir + name + ".unity3d")))
				{
					data = new AssetData(0, name);
				}
				UnityEngine.Object obj = null;
				if (data != null)
				{
					data.CreateAssetBundleReq(dir);
					while (!data.IsDone())
					{
						yield return null;
					}
					data.LoadAssetObj(out obj);
				}
				if (obj == null && !string.IsNullOrEmpty(name))
				{
					obj = placeholder(name, typeof(GameObject));
					// A character's model carries the capsule its actor is hit and picked by.
					if (dir == SConfig.LocalCharacterAssetDir && ((GameObject)obj).GetComponent<CapsuleCollider>() == null)
					{
						((GameObject)obj).AddComponent<CapsuleCollider>();
					}
				}
				result[name] = obj;
			}
		}
		// Answers on a later frame, as a real load would.
		yield return null;
		if (callback != null)
		{
			callback(result);
		}
	}

	/// <summary>
	/// The main asset of dir/name.unity3d when the file is listed, else null (nothing logged).
	/// </summary>
	private UnityEngine.Object loadBundle(string dir, string name, Type t)
	{
		if (string.IsNullOrEmpty(FileList.QueryResourcePath(dir + name + ".unity3d")))
		{
			return null;
		}
		AssetBundleCreateRequest req;
		NewAssetBundleManager.LoadAssetBundle(dir, name, out req);
		if (req == null || req.assetBundle == null)
		{
			return null;
		}
		UnityEngine.Object obj = req.assetBundle.mainAsset;
		req.assetBundle.Unload(false);
		return obj;
	}

	/// <summary>
	/// A blank stand-in for missing art, made once per name and kind: an inactive GameObject, a
	/// 1x1 texture, or a GameObject carrying an empty UIAtlas.
	/// </summary>
	private UnityEngine.Object placeholder(string name, Type t)
	{
		string key = t.Name + ":" + name;
		UnityEngine.Object obj;
		if (placeholders_.TryGetValue(key, out obj) && obj != null)
		{
			return obj;
		}
		if (placeholderRoot_ == null)
		{
			GameObject root = new GameObject("AssetPlaceholders");
			root.SetActive(false);
			DontDestroyOnLoad(root);
			placeholderRoot_ = root.transform;
		}
		string shortName = System.IO.Path.GetFileName(name);
		if (t == typeof(GameObject))
		{
			GameObject go = new GameObject(shortName);
			go.transform.parent = placeholderRoot_;
			obj = go;
		}
		else if (t == typeof(UIAtlas))
		{
			GameObject go = new GameObject(shortName);
			go.transform.parent = placeholderRoot_;
			obj = go.AddComponent<UIAtlas>();
		}
		else if (typeof(Texture).IsAssignableFrom(t))
		{
			Texture2D tex = new Texture2D(1, 1);
			tex.name = shortName;
			obj = tex;
		}
		else
		{
			return null;
		}
		placeholders_[key] = obj;
		return obj;
	}
}
