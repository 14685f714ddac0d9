/*
 * Builds a game scene piece by piece from a per-scene CSV of prefab placements and a JSON config,
 * streaming textures, meshes and lightmaps from asset bundles across several coroutines.
 * StartLoadScene starts loadSceneCoroutine. That coroutine clears subsystems, rotates the scene
 * cache, fills m_msgQueue through CreateSceneLoadQueue, then runs one producer coroutine that
 * completes bundle requests and hands items to m_waitList, and four consumers that build each item
 * once its dependencies are in. The coroutines share the two queues, the bundle map in
 * SceneAssetsManager and static progress counters. loadSceneOver then applies lighting and render
 * settings and runs the caller's callback. Depending on its type, the previous scene stays cached
 * so switching back to it skips loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
	/// <summary>
	/// Upper bound on queued items the producer moves from m_msgQueue to m_waitList per round; each
	/// round then waits for the bundle map to drain and yields once more.
	/// </summary>
	private const int max_load_msg_process_per_yield_ = 10;
	/// <summary>
	/// Items a consumer handles before updating progress and yielding; at 1, every processed item
	/// is followed by a progress update.
	/// </summary>
	private const int max_wait_process_per_yield_ = 1;
	/// <summary>
	/// Number of consumer coroutines loadSceneCoroutine starts in parallel; all of them must end
	/// before loadSceneOver runs.
	/// </summary>
	private const int wait_coroutine_count = 4;
	private const bool enableMeshCollider_ = false;
	private const bool enableRapidSceneSwitch_ = true;
	private const bool enableRapidSceneLevelSwitch_ = true;
	private const bool enableAddGodCall_ = true;
	/// <summary>
	/// Id of the scene that InitCallGodScene builds into CallGodScene, which SwitchLightMap(true)
	/// later switches lighting to.
	/// </summary>
	private const uint godCallSceneID_ = 3u;

	/// <summary>
	/// Replaced on every accepted StartLoadScene (null when no callback is given) and invoked by
	/// loadSceneOver or LoadOtherAsset.
	/// </summary>
	private SceneLoader.OnLoadSceneOver onLoadSceneOverCallback_;

	/// <summary>
	/// Queues one prefab item per usable CSV row of the given scene, then one lightmap item per
	/// entry of its day-time lightmaps array. Lightmaps is allocated here with one slot per entry
	/// so dealLightMapAsset can store results by index. The child lightmap dictionary is local to
	/// one call, so parent and child rows are matched only within one scene. Must run before the
	/// coroutines start, because the consumers stop once both queues are empty.
	/// </summary>
	private void CreateSceneLoadQueue(SceneLoader.SceneBasicObjects sceneObj)
	{
		Dictionary<uint, ECsvBase> csvLoadScene = sceneObj.CsvLoadScene;
		Dictionary<int, Dictionary<string, ECsvLoadScene>> dictionary = new Dictionary<int, Dictionary<string, ECsvLoadScene>>();
		LUtil.Log("make pf message begin:" + (DateTime.Now - SceneLoader.firstLoadSceneTime_), LUtil.LogType.Normal, false);
		foreach (ECsvBase current in csvLoadScene.Values)
		{
			ECsvLoadScene item = current as ECsvLoadScene;
			this.addPrefabLoadMessage(item, sceneObj, ref dictionary);
		}
		LUtil.Log("make pf message end:" + (DateTime.Now - SceneLoader.firstLoadSceneTime_), LUtil.LogType.Normal, false);
		sceneObj.Lightmaps = new LightmapData[sceneObj.DayTimeSceneConf["lightmaps"].Count];
		this.loadLightMapAsset(sceneObj.DayTimeSceneConf["lightmaps"], sceneObj);
		LUtil.Log("make lightmap message end:" + (DateTime.Now - SceneLoader.firstLoadSceneTime_), LUtil.LogType.Normal, false);
	}
	/// <summary>
	/// Turns one CSV row into a prefab load item, or records it as a child lightmap entry. A row
	/// with parent -1 owns a child dictionary keyed by its own id; a row with parent &gt; 0 is
	/// added by name to the dictionary keyed by that parent id and gets no load item. Whichever of
	/// the two is seen first creates the dictionary, so both share it: a row id 57 with parent -1
	/// and a row with parent 57 both resolve to key 57. Rows with parent 0 or another negative
	/// value load without child info.
	/// </summary>
	private void addPrefabLoadMessage(ECsvLoadScene item, SceneLoader.SceneBasicObjects sceneObj, ref Dictionary<int, Dictionary<string, ECsvLoadScene>> tmpLightMaps)
	{
		if (item == null)
		{
			LUtil.LogError("Prefab csv error", false);
			return;
		}
		string name = item.name;
		int parent = item.parent;
		int num = (int)item.id;
		// Rows on this layer are dropped entirely, not loaded hidden, unless graphics quality is
		// High.
		if (item.layer == CScene.LayerOptimizeToInVisibleWhenGraphicIsNotHigh && SConfig.TheGraphicQuality != SConfig.GraphicQuality.High)
		{
			return;
		}
		Dictionary<string, ECsvLoadScene> dictionary = null;
		if (parent == -1 || parent > 0)
		{
			int key = (parent == -1) ? num : parent;
			if (!tmpLightMaps.TryGetValue(key, out dictionary))
			{
				dictionary = new Dictionary<string, ECsvLoadScene>();
				try
				{
					tmpLightMaps.Add(key, dictionary);
				}
				catch (Exception ex)
				{
					string text = ex.ToString();
					LUtil.LogError("Duplicated lightmap ID: " + num + " " + text, false);
				}
			}
			if (parent > 0)
			{
				try
				{
					dictionary.Add(name, item);
				}
				catch (Exception ex2)
				{
					string text2 = ex2.ToString();
					LUtil.LogError("Duplicated lightmap item: " + name + " " + text2, false);
				}
				return;
			}
		}
		// The version stamp ties the item to the load that created it; loadSceneVersion_ rises
		// with every accepted StartLoadScene.
		SceneLoader.WaitData waitData = new SceneLoader.WaitData(this.loadSceneVersion_, SceneLoader.LoadAssetType.LAT_Object, name)
		{
			SceneObj = sceneObj,
			ChildrenLightMapInfo = dictionary,
			NodeInfo = item
		};
		// Each texture and mesh dependency is tracked in DepsTex or DepsMesh, and a bundle request
		// is opened only when the asset is not loaded yet. A row whose prefab has no dependency
		// entry is logged and never enqueued.
		if (SceneAssetsManager.Instance.PrefabDepsMap.TryGetValue(name, out waitData.PrefabData))
		{
			DepsObj[] texDeps = waitData.PrefabData.TexDeps;
			for (int i = 0; i < texDeps.Length; i++)
			{
				TexMatData texMatData = null;
				if (SceneAssetsManager.Instance.TexMatMap.TryGetValue(texDeps[i].Name, out texMatData))
				{
					waitData.DepsTex.Add(texMatData);
					if (texMatData.TexObj == null)
					{
						// A dependency with Index -1 has its own bundle; others sit in a shared
						// pack, e.g. Index 3 gives "tex/texs3". Textures from one pack are listed
						// together in that pack's TexsMap.
						string text3 = "tex/" + texDeps[i].Name;
						if (texDeps[i].Index != -1)
						{
							text3 = "tex/texs" + texDeps[i].Index;
						}
						AssetBoundleData assetBoundleData = null;
						// One AssetBoundleData per bundle path, created with its request on first
						// need; later dependencies on the same path only add to its map, so the
						// bundle is requested once while its entry stays in the map.
						if (!SceneAssetsManager.Instance.AssetBoundleMap.TryGetValue(text3, out assetBoundleData))
						{
							assetBoundleData = new AssetBoundleData
							{
								Req = this.createSceneAsset(text3),
								TexsMap = new Dictionary<string, TexMatData>()
							};
							SceneAssetsManager.Instance.AssetBoundleMap.Add(text3, assetBoundleData);
						}
						assetBoundleData.TexsMap[texDeps[i].Name] = texMatData;
					}
				}
				else
				{
					UnityEngine.Debug.LogError("TexMatData is no exist!!" + texDeps[i].Name);
				}
			}
			DepsObj[] meshDeps = waitData.PrefabData.MeshDeps;
			for (int j = 0; j < meshDeps.Length; j++)
			{
				MeshMFilterData meshMFilterData = null;
				if (SceneAssetsManager.Instance.MeshFilterMap.TryGetValue(meshDeps[j].Name, out meshMFilterData))
				{
					waitData.DepsMesh.Add(meshMFilterData);
					if (meshMFilterData.MeshObj == null)
					{
						// Same path scheme as textures, under "mesh/" with shared packs named
						// "mesh/meshes<Index>"; the separate prefixes keep texture and mesh
						// entries from sharing one AssetBoundleData.
						string text4 = "mesh/" + meshDeps[j].Name;
						if (meshDeps[j].Index != -1)
						{
							text4 = "mesh/meshes" + meshDeps[j].Index;
						}
						AssetBoundleData assetBoundleData2 = null;
						if (!SceneAssetsManager.Instance.AssetBoundleMap.TryGetValue(text4, out assetBoundleData2))
						{
							assetBoundleData2 = new AssetBoundleData
							{
								Req = this.createSceneAsset(text4),
								MeshsMap = new Dictionary<string, MeshMFilterData>()
							};
							SceneAssetsManager.Instance.AssetBoundleMap.Add(text4, assetBoundleData2);
						}
						assetBoundleData2.MeshsMap[meshDeps[j].Name] = meshMFilterData;
					}
				}
				else
				{
					UnityEngine.Debug.LogError("MeshDeps is no exist!!" + meshDeps[j].Name);
				}
			}
		}
		else
		{
			UnityEngine.Debug.LogError("PrefabDepsMap no exist!! " + name);
			return;
		}
		// Rows skipped above are not queued and so do not count toward totalCount_, which
		// prepareLoadQueue takes from the queue length.
		this.m_msgQueue.Enqueue(waitData);
	}
	/// <summary>
	/// Producer side of the load. Each round moves up to max_load_msg_process_per_yield_ items to
	/// m_waitList, then polls every pending bundle once per frame until the bundle map is empty.
	/// Each finished bundle's listed textures and meshes are loaded and pushed into every material,
	/// mesh filter and particle renderer that uses them, and this fills the objects waitAssetIsDone
	/// checks. All requests are opened before this starts, so the first round drains every bundle
	/// and later rounds only hand items over, one round per frame.
	/// </summary>
	private IEnumerator subCoroutineOneQuestLoad()
	{
		List<string> deletedPrefabName = new List<string>();
		while (this.m_msgQueue.Count > 0)
		{
			for (int i = 0; i < SceneLoader.max_load_msg_process_per_yield_; i++)
			{
				if (this.m_msgQueue.Count <= 0)
				{
					break;
				}
				SceneLoader.WaitData item = this.m_msgQueue.Dequeue();
				this.m_waitList.Enqueue(item);
			}
			while (SceneAssetsManager.Instance.AssetBoundleMap.Count > 0)
			{
				deletedPrefabName.Clear();
				foreach (KeyValuePair<string, AssetBoundleData> current2 in SceneAssetsManager.Instance.AssetBoundleMap)
				{
					AssetBoundleData value = current2.Value;
					// Entries whose request is still running are left for the next frame's pass.
					if (value.Req != null && value.Req.isDone)
					{
						if (value.TexsMap != null)
						{
							foreach (KeyValuePair<string, TexMatData> current3 in value.TexsMap)
							{
								// A texture missing from the bundle is still assigned, as null, to
								// its materials and recorded in errorTexSet_, which
								// waitAssetIsDone treats as resolved so waiting prefabs can
								// proceed; a later successful load removes it from the set.
								UnityEngine.Texture obj = value.Req.assetBundle.Load(current3.Key) as UnityEngine.Texture;
								if (obj == null)
								{
									UnityEngine.Debug.LogError("assetBundle texture error!!! " + current3.Key);
									this.errorTexSet_.Add(current3.Value);
								}
								else
								{
									this.errorTexSet_.Remove(current3.Value);
								}
								for (int j = 0; j < current3.Value.MatPropArray.Length; j++)
								{
									MatProp matProp = current3.Value.MatPropArray[j];
									matProp.MatObj.SetTexture(matProp.PropNameId, obj);
								}
								current3.Value.TexObj = obj;
							}
						}
						if (value.MeshsMap != null)
						{
							foreach (KeyValuePair<string, MeshMFilterData> current4 in value.MeshsMap)
							{
								// A mesh that fails to load is flagged IsError, which
								// waitAssetIsDone also accepts, and the null mesh is still
								// assigned to every filter and particle renderer listed.
								UnityEngine.Object @object = value.Req.assetBundle.Load(current4.Key, typeof(Mesh));
								Mesh mesh = @object as Mesh;
								if (mesh == null)
								{
									UnityEngine.Debug.LogError("assetBundle mesh error!!! " + current4.Key);
									current4.Value.IsError = true;
								}
								foreach (MeshFilter current5 in current4.Value.MeshFilterList)
								{
									current5.mesh = mesh;
								}
								foreach (ParticleSystemRenderer current6 in current4.Value.MeshPSRenderList)
								{
									current6.mesh = mesh;
								}
								current4.Value.MeshObj = mesh;
							}
						}
						// Unload(false) frees the bundle but keeps the loaded textures and meshes
						// that materials and filters now reference; clearing Req marks the entry
						// as handled.
						value.Req.assetBundle.Unload(false);
						value.Req = null;
						deletedPrefabName.Add(current2.Key);
					}
				}
				// Removal is deferred to here because the map cannot be changed while it is being
				// enumerated.
				foreach (string current7 in deletedPrefabName)
				{
					SceneAssetsManager.Instance.AssetBoundleMap.Remove(current7);
				}
				yield return null;
			}
			yield return SceneLoader.yieldObject_;
		}
		// Logs any bundle entry still registered once every item has been handed over.
		foreach (KeyValuePair<string, AssetBoundleData> current8 in SceneAssetsManager.Instance.AssetBoundleMap)
		{
			UnityEngine.Debug.LogError("AssetBoundleData lost!!!" + current8.Key);
		}
		LUtil.Log("end load assetBoundle:" + (DateTime.Now - SceneLoader.firstLoadSceneTime_), LUtil.LogType.Normal, false);
		LUtil.Log("Wait list count: " + this.m_waitList.Count, LUtil.LogType.Normal, false);
		yield break;
	}
	/// <summary>
	/// Consumer side; loadSceneCoroutine runs wait_coroutine_count copies at once. Each copy takes
	/// one item from m_waitList, yields every frame until waitAssetIsDone accepts it, builds the
	/// lightmap or prefab object, then adds to the shared loadedCount_ and refreshes progress. A
	/// consumer idles frame by frame while the producer still holds items in m_msgQueue and ends
	/// only when both queues are empty.
	/// </summary>
	private IEnumerator subCoroutineTwoProcessLoaded()
	{
		while (this.m_msgQueue.Count > 0 || this.m_waitList.Count > 0)
		{
			int count = 0;
			int doCount = 0;
			while (doCount < SceneLoader.max_wait_process_per_yield_ && this.m_waitList.Count > 0)
			{
				SceneLoader.WaitData waitData = this.m_waitList.Dequeue();
				// Only this consumer waits here; the others keep taking items, so a slow item
				// delays its own build but not the rest.
				while (!this.waitAssetIsDone(waitData))
				{
					yield return SceneLoader.yieldObject_;
				}
				switch (waitData.AssetType)
				{
				case SceneLoader.LoadAssetType.LAT_LightMap:
					this.dealLightMapAsset(waitData);
					break;
				case SceneLoader.LoadAssetType.LAT_Object:
					this.dealPrefabAsset(waitData);
					break;
				}
				yield return SceneLoader.yieldObject_;
				count++;
				doCount++;
			}
			SceneLoader.loadedCount_ += count;
			this.updateProgress();
			yield return SceneLoader.yieldObject_;
		}
		yield break;
	}

	/// <summary>
	/// Loads the lightmap texture by Name from the finished request, unloads the bundle while
	/// keeping the texture, and stores it in a new LightmapData at the item's Index as either the
	/// far or the near map. Each lightmap item therefore fills one slot with one of the two maps.
	/// </summary>
	private void dealLightMapAsset(SceneLoader.WaitData varNode)
	{
		int index = varNode.MainLightMapData.Index;
		Texture2D texture2D = varNode.MainLightMapData.AssetReq.assetBundle.Load(varNode.MainLightMapData.Name) as Texture2D;
		varNode.MainLightMapData.AssetReq.assetBundle.Unload(false);
		varNode.MainLightMapData.AssetReq = null;
		LightmapData lightmapData = null;
		lightmapData = (varNode.SceneObj.Lightmaps[index] = new LightmapData());
		if (varNode.MainLightMapData.IsFar)
		{
			lightmapData.lightmapFar = texture2D;
		}
		else
		{
			lightmapData.lightmapNear = texture2D;
		}
	}
	/// <summary>
	/// Instantiates the prefab when the dependency data holds a loaded prefab object; otherwise
	/// only logs the row name and builds nothing.
	/// </summary>
	private void dealPrefabAsset(SceneLoader.WaitData varNode)
	{
		UnityEngine.Object prefabObj = varNode.PrefabData.PrefabObj;
		if (prefabObj != null)
		{
			this.makeObj(varNode, prefabObj);
		}
		else
		{
			UnityEngine.Debug.Log(varNode.NodeInfo["name"].ToString());
		}
	}
	/// <summary>
	/// Polls whether an item can be built. A lightmap needs only its own request to be done. A
	/// prefab needs every texture loaded or listed in errorTexSet_, and every mesh loaded or
	/// flagged IsError. Dependencies are checked from the end and removed once satisfied, so each
	/// poll rechecks only those still pending and returns false at the first one. Other asset types
	/// count as done at once.
	/// </summary>
	private bool waitAssetIsDone(SceneLoader.WaitData waitData)
	{
		switch (waitData.AssetType)
		{
		case SceneLoader.LoadAssetType.LAT_LightMap:
			if (!waitData.MainLightMapData.AssetReq.isDone)
			{
				return false;
			}
			break;
		case SceneLoader.LoadAssetType.LAT_Object:
		{
			if (waitData.DepsTex != null)
			{
				for (int i = waitData.DepsTex.Count - 1; i >= 0; i--)
				{
					if (waitData.DepsTex[i].TexObj == null && !this.errorTexSet_.Contains(waitData.DepsTex[i]))
					{
						return false;
					}
					waitData.DepsTex.RemoveAt(i);
				}
			}
			if (waitData.DepsMesh != null)
			{
				for (int i = waitData.DepsMesh.Count - 1; i >= 0; i--)
				{
					MeshMFilterData meshMFilterData = waitData.DepsMesh[i];
					if (!meshMFilterData.IsError && meshMFilterData.MeshObj == null)
					{
						return false;
					}
					waitData.DepsMesh.RemoveAt(i);
				}
			}
			break;
		}
		}
		return true;
	}

	/// <summary>
	/// Points global lighting at CallGodScene when isGodCall is true, otherwise at the current
	/// scene: that scene's day-time render settings and its lightmaps, in dual mode. The chosen
	/// scene must exist and should have its lightmaps loaded.
	/// </summary>
	public void SwitchLightMap(bool isGodCall)
	{
		LightmapSettings.lightmapsMode = LightmapsMode.Dual;
		if (isGodCall)
		{
			this.restoreRenderSetting(this.m_SceneCache.CallGodScene.DayTimeSceneConf["render"]);
			LightmapSettings.lightmaps = this.m_SceneCache.CallGodScene.Lightmaps;
		}
		else
		{
			this.restoreRenderSetting(this.m_SceneCache.CurrentScene.DayTimeSceneConf["render"]);
			LightmapSettings.lightmaps = this.m_SceneCache.CurrentScene.Lightmaps;
		}
	}
	/// <summary>
	/// Final stage of every load, the rapid switch included. Logs and clears the recorded frame
	/// times, restores lighting, and clears IsSceneLoading before the callback runs, so the
	/// callback can start another load. A coroutine handed back through the callback's out
	/// parameter runs to completion after one frame. Only after that is the heartbeat timer
	/// refreshed and the heartbeat flag saved by loadSceneCoroutine put back.
	/// </summary>
	private IEnumerator loadSceneOver()
	{
		if (SceneLoader.DeltaTimeRecord != null)
		{
			StringBuilder stringBuilder = new StringBuilder();
			foreach (float current in SceneLoader.DeltaTimeRecord)
			{
				stringBuilder.Append(", ");
				stringBuilder.Append(current.ToString());
			}
			LUtil.Log(stringBuilder.ToString(), LUtil.LogType.Normal, false);
			SceneLoader.DeltaTimeRecord.Clear();
		}
		this.loadSceneOverCleanAndRestore();
		this.IsSceneLoading = false;
		IEnumerator subOverCoroutine = null;
		// An exception from the callback is logged and the rest of the sequence still runs, so the
		// heartbeat is restored either way.
		try
		{
			if (this.onLoadSceneOverCallback_ != null)
			{
				LUtil.Log("load scene process: Call load scene over callback", LUtil.LogType.Normal, false);
				this.onLoadSceneOverCallback_(out subOverCoroutine);
			}
		}
		catch (Exception ex)
		{
			LUtil.LogError(ex.ToString(), false);
		}
		yield return SceneLoader.yieldObject_;
		if (subOverCoroutine != null)
		{
			yield return base.StartCoroutine(subOverCoroutine);
		}
		LSingleton<CGameNetManager>.Instance.RefeshHearBeatTime();
		if (!this.enableHeartBeatOld_)
		{
			LUtil.Log("Heart beat is disabled", LUtil.LogType.Normal, false);
		}
		Main.Instance.EnableHeartBeat = this.enableHeartBeatOld_;
		yield break;
	}
	/// <summary>
	/// Applies the new current scene's render settings, lightmaps and camera background colour,
	/// then drops per-load data and trims cached assets through onloadedScene. Everything sits in
	/// one try block, so an exception in an early step skips the later ones, stopProgress and
	/// onloadedScene included.
	/// </summary>
	private void loadSceneOverCleanAndRestore()
	{
		LUtil.Log("Load asset over!!!!!!!!!!!!!!!:" + (DateTime.Now - SceneLoader.firstLoadSceneTime_), LUtil.LogType.Normal, false);
		try
		{
			LSingleton<CGameNetManager>.Instance.RefeshHearBeatTime();
			this.restoreRenderSetting(this.m_SceneCache.CurrentScene.DayTimeSceneConf["render"]);
			if (this.m_SceneCache.CurrentScene.Lightmaps != null)
			{
				LightmapSettings.lightmapsMode = LightmapsMode.Dual;
				LightmapSettings.lightmaps = this.m_SceneCache.CurrentScene.Lightmaps;
				this.m_SceneCache.CurrentScene.HaloObj.SetActive(true);
			}
			// CallGodScene.Lightmaps is allocated only once CreateSceneLoadQueue has queued that
			// scene, so this marks it loaded and prepareLoadQueue will not queue it again.
			if (this.m_SceneCache.CallGodScene != null && this.m_SceneCache.CallGodScene.Lightmaps != null)
			{
				this.m_SceneCache.CallGodScene.IsLoadEnd = true;
			}
			// The optional "camera" block supplies the background colour as r, g, b, a fields.
			if (this.m_SceneCache.CurrentScene.DayTimeSceneConf.Contains("camera"))
			{
				LitJson.JsonData jsonData = this.m_SceneCache.CurrentScene.DayTimeSceneConf["camera"];
				Color backgroundColor = new Color(jsonData["r"].ToFloat(), jsonData["g"].ToFloat(), jsonData["b"].ToFloat(), jsonData["a"].ToFloat());
				Main.Instance.camera.backgroundColor = backgroundColor;
			}
			// setNewObjectData needs TDoorGoMap to be non-null, so no object can be built for this
			// scene after this point.
			this.m_SceneCache.CurrentScene.TDoorGoMap = null;
			this.assetBundleReqDic.Clear();
			LUtil.Log("Load scene over!!!!!!!!!!!!!!!!!!!:" + (DateTime.Now - SceneLoader.firstLoadSceneTime_), LUtil.LogType.Normal, false);
			this.stopProgress();
			this.onloadedScene();
		}
		catch (Exception ex)
		{
			LUtil.LogError(ex.ToString(), false);
		}
	}

	/// <summary>
	/// Runs the load-over callback and its optional coroutine the same way loadSceneOver does, but
	/// without the scene cleanup, and turns the heartbeat on instead of restoring the saved flag.
	/// </summary>
	private IEnumerator LoadOtherAsset()
	{
		IEnumerator subOverCoroutine = null;
		try
		{
			if (this.onLoadSceneOverCallback_ != null)
			{
				LUtil.Log("load scene process: Call load scene over callback", LUtil.LogType.Normal, false);
				this.onLoadSceneOverCallback_(out subOverCoroutine);
			}
		}
		catch (Exception ex)
		{
			LUtil.LogError(ex.ToString(), false);
		}
		yield return SceneLoader.yieldObject_;
		if (subOverCoroutine != null)
		{
			yield return base.StartCoroutine(subOverCoroutine);
		}
		LSingleton<CGameNetManager>.Instance.RefeshHearBeatTime();
		Main.Instance.EnableHeartBeat = true;
		yield break;
	}
	/// <summary>
	/// Opens an asynchronous bundle load for a path relative to the local scene asset directory and
	/// returns the request that NewAssetBundleManager gives back through its out parameter.
	/// </summary>
	private AssetBundleCreateRequest createSceneAsset(string name)
	{
		AssetBundleCreateRequest result = null;
		NewAssetBundleManager.LoadAssetBundle(SConfig.LocalSceneAssetDir, name, out result);
		return result;
	}
	/// <summary>
	/// Queues one lightmap item per entry of the lightmaps array and starts its bundle request at
	/// once; Index is the entry's position, so dealLightMapAsset fills the matching slot. An entry
	/// holding both "far" and "near" keeps the near values, because that branch runs second.
	/// </summary>
	private void loadLightMapAsset(LitJson.JsonData lightmapNode, SceneLoader.SceneBasicObjects sceneObj)
	{
		for (int i = 0; i < lightmapNode.Count; i++)
		{
			LitJson.JsonData jsonData = lightmapNode[i];
			SceneLoader.LightMapPathData lightMapPathData = new SceneLoader.LightMapPathData();
			string path = "";
			if (jsonData.Contains("far"))
			{
				path = jsonData["far"]["pf"].ToString();
				lightMapPathData.Name = jsonData["far"]["n"].ToString();
				lightMapPathData.IsFar = true;
			}
			if (jsonData.Contains("near"))
			{
				path = jsonData["near"]["pf"].ToString();
				lightMapPathData.Name = jsonData["near"]["n"].ToString();
				lightMapPathData.IsFar = false;
			}
			lightMapPathData.Index = i;
			lightMapPathData.Path = path;
			SceneLoader.WaitData waitData = new SceneLoader.WaitData(this.loadSceneVersion_, SceneLoader.LoadAssetType.LAT_LightMap, lightMapPathData.Name)
			{
				SceneObj = sceneObj
			};
			lightMapPathData.AssetReq = this.createSceneAsset(path);
			waitData.MainLightMapData = lightMapPathData;
			this.m_msgQueue.Enqueue(waitData);
		}
	}
	/// <summary>
	/// Places the instance at the row's position with a rotation built directly from its four
	/// quaternion components, then applies the rest of the row through setNewObjectData.
	/// </summary>
	private GameObject makeObj(SceneLoader.WaitData nodeMsg, UnityEngine.Object prefab)
	{
		ECsvLoadScene nodeInfo = nodeMsg.NodeInfo;
		GameObject gameObject = null;
		Vector3 position = new Vector3(nodeInfo.x, nodeInfo.y, nodeInfo.z);
		Quaternion rotation = new Quaternion(nodeInfo.rx, nodeInfo.ry, nodeInfo.rz, nodeInfo.rw);
		gameObject = (UnityEngine.Object.Instantiate(prefab, position, rotation) as GameObject);
		this.setNewObjectData(gameObject, nodeMsg);
		return gameObject;
	}
	/// <summary>
	/// Applies a CSV row to a new instance: hierarchy, layer, tag, lightmap data for the object and
	/// its child renderers, scale, and the opening-scene rain hook.
	/// </summary>
	private void setNewObjectData(GameObject obj, SceneLoader.WaitData nodeMsg)
	{
		ECsvLoadScene nodeInfo = nodeMsg.NodeInfo;
		Dictionary<string, ECsvLoadScene> childrenLightMapInfo = nodeMsg.ChildrenLightMapInfo;
		obj.name = nodeInfo.name;
		obj.layer = nodeInfo.layer;
		string text = nodeInfo.tag;
		Transform transform = null;
		// The halo node goes under HaloObj, rows tagged "Anim" under AnimationObj and the rest
		// under StaticObj. A non-empty parentObj overrides this with a grouping object of that
		// name under TDoorObj, which is created on first use and shared through TDoorGoMap by
		// every later row naming it.
		if (nodeInfo.name == "Par_Halo_TL001")
		{
			transform = nodeMsg.SceneObj.HaloObj.transform;
		}
		else if (text == "Anim")
		{
			transform = nodeMsg.SceneObj.AnimationObj.transform;
		}
		else
		{
			transform = nodeMsg.SceneObj.StaticObj.transform;
		}
		if (!string.IsNullOrEmpty(nodeInfo.parentObj))
		{
			GameObject gameObject = null;
			if (!nodeMsg.SceneObj.TDoorGoMap.TryGetValue(nodeInfo.parentObj, out gameObject))
			{
				gameObject = new GameObject(nodeInfo.parentObj);
				nodeMsg.SceneObj.TDoorGoMap.Add(nodeInfo.parentObj, gameObject);
				gameObject.transform.parent = nodeMsg.SceneObj.TDoorObj.transform;
			}
			transform = gameObject.transform;
		}
		obj.transform.parent = transform;
		obj.isStatic = false;
		// Rows tagged "Anim" or "TerrainCollider" keep whatever tag the prefab already had.
		if (text != "Anim" && text != "TerrainCollider")
		{
			obj.tag = text;
		}
		MeshRenderer meshRenderer = obj.GetComponent<MeshRenderer>();
		if (meshRenderer != null)
		{
			SceneLoader.setMeshRendererLightMap(nodeInfo, meshRenderer);
		}
		// Child renderers take lightmap data from this row's child dictionary, keyed "<object
		// name>@<row id>@<index in GetComponentsInChildren>". For example, the third renderer
		// found, named Rock, under row 57 is looked up as "Rock@57@2". The object's own renderer
		// is also in that array; it is skipped but still counts toward the index.
		if (childrenLightMapInfo != null && childrenLightMapInfo.Count > 0)
		{
			MeshRenderer[] componentsInChildren = obj.GetComponentsInChildren<MeshRenderer>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				GameObject gameObject2 = componentsInChildren[i].gameObject;
				if (!(meshRenderer != null) || componentsInChildren[i].GetInstanceID() != meshRenderer.GetInstanceID())
				{
					string text2 = string.Format("{0}@{1}@{2}", gameObject2.name, nodeInfo.id, i);
					ECsvLoadScene eCsvLoadScene = null;
					if (childrenLightMapInfo.TryGetValue(text2, out eCsvLoadScene))
					{
						SceneLoader.setMeshRendererLightMap(eCsvLoadScene, componentsInChildren[i]);
					}
					else
					{
						LUtil.LogError("Can not find lightmap: " + text2, false);
					}
				}
			}
		}
		obj.transform.localScale = new Vector3(nodeInfo.sx, nodeInfo.sy, nodeInfo.sz);
		// On the opening scene the rain effect is remembered and hidden as soon as it is built, so
		// OpenSceneShowRain can reveal it later.
		if ((long)((ulong)LSingleton<MScene>.Instance.SceneId) == SCommon.OPEN_SCENE_ID)
		{
			SceneLoader.openSceneHideRain(ref obj);
		}
	}
	/// <summary>
	/// Stores the opening rain effect in the static openSceneRainObj and hides it; any other object
	/// is left untouched.
	/// </summary>
	private static void openSceneHideRain(ref GameObject obj)
	{
		if (obj.name == "Openning_RainEffect")
		{
			SceneLoader.openSceneRainObj = obj;
			obj.SetActive(false);
		}
	}
	/// <summary>
	/// Both toggles do nothing until the rain object has been built on the opening scene;
	/// LUtil.FixShader runs after each change.
	/// </summary>
	public static void OpenSceneHideRain()
	{
		if (SceneLoader.openSceneRainObj != null)
		{
			SceneLoader.openSceneRainObj.SetActive(false);
			LUtil.FixShader();
		}
	}
	public static void OpenSceneShowRain()
	{
		if (SceneLoader.openSceneRainObj != null)
		{
			SceneLoader.openSceneRainObj.SetActive(true);
			LUtil.FixShader();
		}
	}
	/// <summary>
	/// Copies the row's lightmap index and its four tiling and offset values onto the renderer; the
	/// index selects an entry in LightmapSettings.lightmaps, which loadSceneOverCleanAndRestore
	/// sets from this scene's Lightmaps.
	/// </summary>
	private static void setMeshRendererLightMap(ECsvLoadScene node, MeshRenderer mr)
	{
		int lightmapIndex = (int)node.lmIndex;
		Vector4 lightmapTilingOffset = new Vector4(node.lmOffx, node.lmOffy, node.lmOffz, node.lmOffw);
		mr.lightmapIndex = lightmapIndex;
		mr.lightmapTilingOffset = lightmapTilingOffset;
	}
	/// <summary>
	/// Copies ambient light, flare, fog and halo values from a scene's "render" JSON block into
	/// RenderSettings; fogMode is read as the integer value of the FogMode enum.
	/// </summary>
	private void restoreRenderSetting(LitJson.JsonData render)
	{
		RenderSettings.ambientLight = new Color(render["ambientLight_r"].ToFloat(), render["ambientLight_g"].ToFloat(), render["ambientLight_b"].ToFloat(), render["ambientLight_a"].ToFloat());
		RenderSettings.flareStrength = render["flareStrength"].ToFloat();
		RenderSettings.fog = render["fog"].ToBool();
		RenderSettings.fogColor = new Color(render["fogColor_r"].ToFloat(), render["fogColor_g"].ToFloat(), render["fogColor_b"].ToFloat(), render["fogColor_a"].ToFloat());
		RenderSettings.fogDensity = render["fogDensity"].ToFloat();
		RenderSettings.fogEndDistance = render["fogEndDistance"].ToFloat();
		RenderSettings.fogMode = (FogMode)render["fogMode"].ToInt32();
		RenderSettings.fogStartDistance = render["fogStartDistance"].ToFloat();
		RenderSettings.haloStrength = render["haloStrength"].ToFloat();
	}
	/// <summary>
	/// Picks which section of a scene config to use. When both "day" and "night" exist, the local
	/// hour decides: hours 18 to 23 and 0 to 6 give night, so 06:59 is night and 07:00 is day. With
	/// only one section that one is used; with neither, an error is logged.
	/// </summary>
	public static string getDayTime(LitJson.JsonData sceneJd)
	{
		string result;
		if (sceneJd.Contains("night") && sceneJd.Contains("day"))
		{
			if (DateTime.Now.Hour >= 18 || DateTime.Now.Hour <= 6)
			{
				result = "night";
			}
			else
			{
				result = "day";
			}
		}
		else if (sceneJd.Contains("day"))
		{
			result = "day";
		}
		else if (sceneJd.Contains("night"))
		{
			result = "night";
		}
		else
		{
			LUtil.LogError("sceneConfig GetDayTime error!!! no exist day and night !!!", false);
			result = "";
		}
		return result;
	}
	/// <summary>
	/// Shutdown cleanup: clears subsystems and releases their caches, destroys the current and last
	/// scene roots immediately, then unloads unused assets and collects garbage. CallGodScene is
	/// left as it is.
	/// </summary>
	public void OnApplicationQuitCustom()
	{
		this.preloadSceneClear(PoolSpawner.ClearCache.Yes);
		this.m_SceneCache.Clear(SceneLoader.SceneBasicObjects.ClearReason.Quit);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	/// <summary>
	/// Resets subsystems before a new scene is built; cr decides whether pooled caches are released
	/// too. UI assets for the scene type are cleared only when a scene is current.
	/// </summary>
	private void preloadSceneClear(PoolSpawner.ClearCache cr)
	{
		UIFlyFont.Clear();
		LSingleton<UIBattleDoorCtrl>.Instance.Clear();
		LSingleton<CFight>.Instance.exEventQueue.Clear();
		LSingleton<CNpc>.Instance.Clear();
		LSingleton<CAI>.Instance.Stop();
		CYDATO.FUITool.OnChangeScene();
		if (Main.AssetLoader != null)
		{
			if (LSingleton<MScene>.Instance.CurScene != null)
			{
				Main.AssetLoader.ClearUiAssets(LSingleton<MScene>.Instance.SceneType);
			}
			Main.AssetLoader.Clear();
		}
		this.clearUI();
		AssetManager<ItemManager>.Instance.Clear(cr);
		AssetManager<FxManager>.Instance.Clear(cr);
		LSingleton<SkillManager>.Instance.Clear(cr);
		LSingleton<CMovie>.Instance.Clear();
		LSingleton<MAudio>.Instance.Clear();
		AssetManager<ActorManager>.Instance.Clear(cr);
		UIHPBarUIStructure.Clear(cr);
		PoolManager.CheckUnClearPoolsOnSceneSwitch();
	}
	/// <summary>
	/// Post-load trim of pools without releasing their caches. Both queues are expected to be empty
	/// here; they are verified and then cleared before unused assets are unloaded.
	/// </summary>
	private void onloadedScene()
	{
		AssetManager<FxManager>.Instance.Clear(PoolSpawner.ClearCache.No);
		AssetManager<ItemManager>.Instance.Clear(PoolSpawner.ClearCache.No);
		AssetManager<ActorManager>.Instance.Clear(PoolSpawner.ClearCache.No);
		UIHPBarUIStructure.Clear(PoolSpawner.ClearCache.No);
		LUtil.Verify(this.m_msgQueue.Count == 0, "Error msgQueue");
		this.m_msgQueue.Clear();
		LUtil.Verify(this.m_waitList.Count == 0, "Error waitList");
		this.m_waitList.Clear();
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	/// <summary>
	/// Deletes each listed UI singleton instance as part of preloadSceneClear.
	/// </summary>
	private void clearUI()
	{
		CYDATO.UISingleton<UIActivity>.DeleteInstance();
		CYDATO.UISingleton<UIBattleChoose>.DeleteInstance();
		CYDATO.UISingleton<UIBattleDie>.DeleteInstance();
		CYDATO.UISingleton<UIBattleDone>.DeleteInstance();
		CYDATO.UISingleton<UIBattleFinishReward>.DeleteInstance();
		CYDATO.UISingleton<UIBattleShowReward>.DeleteInstance();
		CYDATO.UISingleton<UIBattleStop>.DeleteInstance();
		CYDATO.UISingleton<UICreateRole>.DeleteInstance();
		CYDATO.UISingleton<UILogin>.DeleteInstance();
		CYDATO.UISingleton<UIRegister>.DeleteInstance();
		CYDATO.UISingleton<UISelectedRole>.DeleteInstance();
		CYDATO.UISingleton<UISelectedServer>.DeleteInstance();
		CYDATO.UISingleton<UIChat>.DeleteInstance();
		CYDATO.UISingleton<UIDaily>.DeleteInstance();
		CYDATO.UISingleton<UIVenusLove>.DeleteInstance();
		CYDATO.UISingleton<UIEquipment>.DeleteInstance();
		CYDATO.UISingleton<UIGuildBuild>.DeleteInstance();
		CYDATO.UISingleton<UIGuildFunction>.DeleteInstance();
		CYDATO.UISingleton<UIGuildCreateWin>.DeleteInstance();
		CYDATO.UISingleton<UIGuildCreate>.DeleteInstance();
		CYDATO.UISingleton<UIGuildPresent>.DeleteInstance();
		CYDATO.UISingleton<UIGuildManage>.DeleteInstance();
		CYDATO.UISingleton<UIHelper>.DeleteInstance();
		CYDATO.UISingleton<UIHunter>.DeleteInstance();
		CYDATO.UISingleton<UIHuntdevil>.DeleteInstance();
		CYDATO.UISingleton<UIInteraction>.DeleteInstance();
		CYDATO.UISingleton<UIRoleDetail>.DeleteInstance();
		CYDATO.UISingleton<UIActivityEnter>.DeleteInstance();
		CYDATO.UISingleton<UIBaseSystem>.DeleteInstance();
		CYDATO.UISingleton<UIBattleEnter>.DeleteInstance();
		CYDATO.UISingleton<UICountdown>.DeleteInstance();
		CYDATO.UISingleton<UIScreenLabel>.DeleteInstance();
		CYDATO.UISingleton<UIHerosoulEx>.DeleteInstance();
		CYDATO.UISingleton<UIPartner>.DeleteInstance();
		CYDATO.MainSingleton<UIPurgatory>.DeleteInstance();
		CYDATO.MainSingleton<UIPurgatory>.DeleteInstance();
		CYDATO.UISingleton<UIQualifying>.DeleteInstance();
		CYDATO.UISingleton<UIRoleSkill>.DeleteInstance();
		CYDATO.UISingleton<UISystem>.DeleteInstance();
		CYDATO.UISingleton<UIDailyTask>.DeleteInstance();
		CYDATO.UISingleton<UIDailyTaskRule>.DeleteInstance();
		CYDATO.UISingleton<UIStory>.DeleteInstance();
		CYDATO.UISingleton<UITask>.DeleteInstance();
		CYDATO.UISingleton<UIVip>.DeleteInstance();
		CYDATO.UISingleton<UIMakeTeam>.DeleteInstance();
	}
	/// <summary>
	/// Appends the frame time when DeltaTimeRecord exists. Then, only while refreshing is on, it
	/// sets progress to loadedCount_ / totalCount_, adds 0.01 when that is below 0.1, and never
	/// lets it fall below its previous value. For example, 10 of 200 gives 0.05, shown as 0.06, but
	/// the bar stays at 0.07 if that was already reached. A total of 0, or isOver_, forces 1.001.
	/// </summary>
	private void updateProgress()
	{
		if (SceneLoader.DeltaTimeRecord != null)
		{
			SceneLoader.DeltaTimeRecord.Add(Time.deltaTime);
		}
		if (!SceneLoader.needRefreshProgress_)
		{
			return;
		}
		float num = SceneLoader.progress_;
		if (SceneLoader.totalCount_ == 0)
		{
			SceneLoader.progress_ = 1.001f;
		}
		else
		{
			SceneLoader.progress_ = (float)SceneLoader.loadedCount_ / (float)SceneLoader.totalCount_;
		}
		if (SceneLoader.progress_ < 0.1f)
		{
			SceneLoader.progress_ += 0.01f;
		}
		SceneLoader.progress_ = ((num <= SceneLoader.progress_) ? SceneLoader.progress_ : num);
		if (SceneLoader.isOver_)
		{
			SceneLoader.progress_ = 1.001f;
		}
		UIDownLoad.Instance.Update(SceneLoader.progress_);
	}
	/// <summary>
	/// Resets the counters and turns refreshing on; totalCount_ is left alone, and prepareLoadQueue
	/// sets the real total afterwards.
	/// </summary>
	private void startProgress()
	{
		SceneLoader.needRefreshProgress_ = true;
		SceneLoader.isOver_ = false;
		SceneLoader.loadedCount_ = 0;
		SceneLoader.progress_ = 0f;
		this.updateProgress();
	}
	/// <summary>
	/// After this, updateProgress only records frame times until startProgress runs again.
	/// </summary>
	private void stopProgress()
	{
		SceneLoader.needRefreshProgress_ = false;
	}
	private void UpdateProgressCallback(string assetName)
	{
	}
	public void ClearLevelOnRelogin()
	{
		base.StartCoroutine(this.clearLevelOnRelogin());
	}
	/// <summary>
	/// Destroys the current and last scenes (CallGodScene stays) and loads the empty level. Then it
	/// resets path and newbie-guide state, increments Version.version, reloads the initial assets
	/// and posts the landing-scene message.
	/// </summary>
	private IEnumerator clearLevelOnRelogin()
	{
		this.m_SceneCache.Clear(SceneLoader.SceneBasicObjects.ClearReason.SwitchScene);
		// Like loadSceneCoroutine, this loops until the level load is done.
		AsyncOperation ao = Application.LoadLevelAsync("emptyScene");
		while (!ao.isDone)
		{
			yield return SceneLoader.yieldObject_;
		}
		LSingleton<CFindPath>.Instance.ClearData();
		LSingleton<CNewbieGuide>.Instance.OnRelogin();
		CYDATO.FUITool.OnChangeScene();
		Version.version++;
		Main.Instance.LoadedInitAssets();
		Main.MsgProducerEx(SMsgDefine_Local.MSG_UI_LANDING_SCENE_CREATE, null);
		yield break;
	}

	/// <summary>
	/// Holds the current, previous and CallGodScene objects across loads.
	/// </summary>
	private SceneLoader.SceneBasicObjectsCache m_SceneCache = new SceneLoader.SceneBasicObjectsCache();
	/// <summary>
	/// Incremented by each accepted StartLoadScene and stamped into every WaitData created for that
	/// load.
	/// </summary>
	private int loadSceneVersion_ = 1;
	/// <summary>
	/// Yielding an ordinary object from a Unity coroutine resumes it on the next frame; this shared
	/// value is used for every such one-frame wait.
	/// </summary>
	private static string yieldObject_ = "";
	/// <summary>
	/// Items created by CreateSceneLoadQueue that the producer has not handed over yet.
	/// </summary>
	private Queue<SceneLoader.WaitData> m_msgQueue = new Queue<SceneLoader.WaitData>();
	/// <summary>
	/// Items handed over and waiting for a consumer; consumers stay alive while this or m_msgQueue
	/// holds anything.
	/// </summary>
	private Queue<SceneLoader.WaitData> m_waitList = new Queue<SceneLoader.WaitData>();
	/// <summary>
	/// Textures whose bundle load failed; waitAssetIsDone treats them as resolved.
	/// </summary>
	private HashSet<TexMatData> errorTexSet_ = new HashSet<TexMatData>();
	private Dictionary<string, AssetBundleCreateRequest> assetBundleReqDic = new Dictionary<string, AssetBundleCreateRequest>();
	private static GameObject openSceneRainObj = null;
	/// <summary>
	/// Progress state is static and shared by all consumer coroutines: loadedCount_ is summed from
	/// them and totalCount_ comes from the queue length.
	/// </summary>
	private static bool needRefreshProgress_ = false;
	private static int loadedCount_ = 0;
	private static int totalCount_ = 0;
	private static bool isOver_ = false;
	private static float progress_ = 0f;
	/// <summary>
	/// True from an accepted StartLoadScene until loadSceneOver; while it is set, further
	/// StartLoadScene calls are ignored.
	/// </summary>
	public bool IsSceneLoading = false;
	/// <summary>
	/// Heartbeat flag saved at the start of loadSceneCoroutine and restored by loadSceneOver.
	/// </summary>
	private bool enableHeartBeatOld_ = false;
	public int LoadSceneVersion
	{
		get
		{
			return this.loadSceneVersion_;
		}
	}
	/// <summary>
	/// Ignores the request while a load is running, or when the current scene already uses the same
	/// resource name. Otherwise it stores the callback, bumps the version and starts
	/// loadSceneCoroutine. The start time used by every timing log is taken on each call.
	/// </summary>
	public void StartLoadScene(uint sceneId, SceneLoader.OnLoadSceneOver loadOverCallback = null)
	{
		SceneLoader.firstLoadSceneTime_ = System.DateTime.Now;
		if (this.IsSceneLoading)
		{
			return;
		}
		ECsvScene eCsvScene = LSingleton<MCsv>.Instance.Get<ECsvScene>(sceneId, true);
		if (this.m_SceneCache.CurrentScene != null && this.m_SceneCache.CurrentScene.SceneName == eCsvScene.resource)
		{
			return;
		}
		LUtil.Log("StartLoadScene!!!!!!!!!!!!!!!:" + (System.DateTime.Now - SceneLoader.firstLoadSceneTime_), LUtil.LogType.Normal, false);
		this.IsSceneLoading = true;
		this.onLoadSceneOverCallback_ = loadOverCallback;
		this.loadSceneVersion_++;
		base.StartCoroutine(this.loadSceneCoroutine(sceneId));
	}
	/// <summary>
	/// Waits for downloads, disables the heartbeat, shows the progress UI, builds the new scene's
	/// object tree and config, and clears subsystems. If the previous scene has the same name,
	/// ignoring case, it swaps back to it and finishes at once. Otherwise it loads the empty level,
	/// rotates the cache, queues all assets and waits for the consumers before finishing.
	/// </summary>
	private IEnumerator loadSceneCoroutine(uint sceneId)
	{
		while (Main.Instance.IsDownloading)
		{
			yield return SceneLoader.yieldObject_;
		}
		this.enableHeartBeatOld_ = Main.Instance.EnableHeartBeat;
		Main.Instance.EnableHeartBeat = false;
		UIDownLoad.Instance.Create(UIDownLoad.ProgressState.ChangingScene, 0, DownLoadEx.Instance(), true);
		SceneLoader.loadedCount_ = 0;
		SceneLoader.totalCount_ = 1;
		SceneLoader.progress_ = 0f;
		this.updateProgress();
		SceneLoader.SceneBasicObjects newSceneObj = new SceneLoader.SceneBasicObjects(sceneId);
		if (this.m_SceneCache.LastScene != null && this.m_SceneCache.LastScene.HaloObj != null)
		{
			this.m_SceneCache.LastScene.HaloObj.SetActive(false);
		}
		if (this.m_SceneCache.CurrentScene != null && this.m_SceneCache.CurrentScene.HaloObj != null)
		{
			this.m_SceneCache.CurrentScene.HaloObj.SetActive(false);
		}
		this.preloadSceneClear(PoolSpawner.ClearCache.Yes);
		// Rapid path: progress jumps to full, the cached scene becomes current again, and the
		// object tree just built for newSceneObj is destroyed unused.
		if (this.m_SceneCache.LastScene != null && string.Equals(this.m_SceneCache.LastScene.SceneName, newSceneObj.SceneName, StringComparison.CurrentCultureIgnoreCase))
		{
			LUtil.Log("Rapid loading: " + newSceneObj.SceneName, LUtil.LogType.Normal, false);
			this.UpdateProgressToPerHandred();
			this.m_SceneCache.SwitchToLastScene();
			newSceneObj.Clear(SceneLoader.SceneBasicObjects.ClearReason.SwitchScene);
			yield return base.StartCoroutine(this.loadSceneOver());
			yield break;
		}
		this.startProgress();
		while (!SceneAssetsManager.Instance.IsInit)
		{
			yield return SceneLoader.yieldObject_;
		}
		// CallGodScene is built on the first full load and kept afterwards; it exists before
		// SwitchToNewScene, so its textures and meshes count as in use when old scene assets are
		// deleted.
		this.m_SceneCache.InitCallGodScene();
		// Loading the empty level replaces the previous Unity level, while the scene roots survive
		// because they are marked DontDestroyOnLoad.
		AsyncOperation ao = Application.LoadLevelAsync("emptyScene");
		while (!ao.isDone)
		{
			yield return SceneLoader.yieldObject_;
		}
		this.m_SceneCache.SwitchToNewScene(newSceneObj);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		LUtil.Log("prepareLoadQueue begin:" + (System.DateTime.Now - SceneLoader.firstLoadSceneTime_), LUtil.LogType.Normal, false);
		// Must follow SwitchToNewScene, because prepareLoadQueue reads CurrentScene.
		this.prepareLoadQueue();
		this.m_waitList.Clear();
		LUtil.Log("StartCoroutine begin:" + (System.DateTime.Now - SceneLoader.firstLoadSceneTime_), LUtil.LogType.Normal, false);
		// The producer is started but not awaited; the loop below waits only on the consumers.
		base.StartCoroutine(this.subCoroutineOneQuestLoad());
		Coroutine[] subProcessCoroutines = new Coroutine[SceneLoader.wait_coroutine_count];
		for (int i = 0; i < subProcessCoroutines.Length; i++)
		{
			subProcessCoroutines[i] = base.StartCoroutine(this.subCoroutineTwoProcessLoaded());
		}
		Coroutine[] array = subProcessCoroutines;
		// Waiting on each consumer in turn returns once all have ended, whatever order they finish
		// in.
		for (int j = 0; j < array.Length; j++)
		{
			Coroutine item = array[j];
			yield return item;
		}
		LUtil.Log("StartCoroutine end:" + (System.DateTime.Now - SceneLoader.firstLoadSceneTime_), LUtil.LogType.Normal, false);
		// From here on, updateProgress reports 1.001.
		SceneLoader.isOver_ = true;
		yield return base.StartCoroutine(this.loadSceneOver());
		yield break;
	}

	/// <summary>
	/// Used on the rapid path: goes through startProgress, then forces a full bar so the UI shows
	/// completion at once.
	/// </summary>
	private void UpdateProgressToPerHandred()
	{
		this.startProgress();
		SceneLoader.loadedCount_ = 1;
		SceneLoader.totalCount_ = 1;
		SceneLoader.progress_ = 1f;
		this.updateProgress();
		LUtil.Verify(SceneLoader.progress_ > 0.99999, "Invalid progress");
		UIDownLoad.Instance.Update(1f);
	}

	/// <summary>
	/// Clears m_msgQueue and queues the current scene; in city scenes it also queues CallGodScene
	/// if that has not finished loading. totalCount_ becomes the number of queued items, prefab and
	/// lightmap alike.
	/// </summary>
	private void prepareLoadQueue()
	{
		this.m_msgQueue.Clear();
		this.CreateSceneLoadQueue(this.m_SceneCache.CurrentScene);
		if (LSingleton<MScene>.Instance.SceneType == ESceneType.City && this.m_SceneCache.CallGodScene != null && !this.m_SceneCache.CallGodScene.IsLoadEnd)
		{
			SceneLoader.SceneBasicObjects callGodScene = this.m_SceneCache.CallGodScene;
			this.CreateSceneLoadQueue(callGodScene);
		}
		SceneLoader.totalCount_ = this.m_msgQueue.Count;
	}

	/// <summary>
	/// Taken in StartLoadScene; every timing log prints the time elapsed since it.
	/// </summary>
	private static System.DateTime firstLoadSceneTime_;
	/// <summary>
	/// When non-null, updateProgress appends each call's frame time and loadSceneOver logs and
	/// clears the list; null turns recording off.
	/// </summary>
	public static List<float> DeltaTimeRecord;

	/// <summary>
	/// LAT_LightMap is 4 and LAT_Object follows as 5; LAT_Default gets no handling in the
	/// consumers.
	/// </summary>
	private enum LoadAssetType
	{
		LAT_Default,
		LAT_LightMap = 4,
		LAT_Object
	}

	private enum MustExist
	{
		No,
		Yes
	}

	/// <summary>
	/// May hand back, through overCoroutine, a coroutine that the loader runs to completion before
	/// restoring the heartbeat.
	/// </summary>
	public delegate void OnLoadSceneOver(out IEnumerator overCoroutine);

	/// <summary>
	/// Path is the bundle path, Name the texture inside it, Index the slot in the scene's
	/// Lightmaps, and IsFar picks lightmapFar or lightmapNear; AssetReq is cleared once the texture
	/// is taken.
	/// </summary>
	private class LightMapPathData
	{
		public string Path;
		public string Name;
		public bool IsFar;
		public int Index;
		public AssetBundleCreateRequest AssetReq = null;
	}

	/// <summary>
	/// One unit of load work. Lightmap items use MainLightMapData. Prefab items use PrefabData and
	/// NodeInfo, the dependency lists that waitAssetIsDone shrinks as they resolve, and
	/// ChildrenLightMapInfo when the row owns child entries.
	/// </summary>
	private class WaitData
	{
		public WaitData(int sceneIndex, SceneLoader.LoadAssetType assetType, string mainAssetName = null)
		{
			this.DepsTex = new List<TexMatData>();
			this.DepsMesh = new List<MeshMFilterData>();
			this.CurLoadSceneIndex = sceneIndex;
			this.AssetType = assetType;
			this.MainAssetName = mainAssetName;
		}
		public string MainAssetName;
		public List<TexMatData> DepsTex;
		public List<MeshMFilterData> DepsMesh;
		public PrefabDepsData PrefabData;
		public SceneLoader.LoadAssetType AssetType;
		public int CurLoadSceneIndex;
		public Dictionary<string, ECsvLoadScene> ChildrenLightMapInfo;
		public ECsvLoadScene NodeInfo;
		public SceneLoader.LightMapPathData MainLightMapData;
		public SceneLoader.SceneBasicObjects SceneObj;
	}

	/// <summary>
	/// Everything kept for one loaded scene: its object tree, config, lightmaps, and the names of
	/// all textures and meshes its rows depend on.
	/// </summary>
	private class SceneBasicObjects
	{
		public GameObject Root;
		public GameObject StaticObj;
		public GameObject AnimationObj;
		public GameObject HaloObj;
		public GameObject TDoorObj;
		public Dictionary<string, bool> SceneMeshes = new Dictionary<string, bool>();
		public Dictionary<string, bool> SceneTexs = new Dictionary<string, bool>();
		public string SceneName;
		public LitJson.JsonData SceneConf;
		public string DayTime;
		public LightmapData[] Lightmaps = null;
		public bool IsLoadEnd = false;
		public ECsvScene CsvScene = null;
		public Dictionary<uint, ECsvBase> CsvLoadScene = null;
		public Dictionary<string, GameObject> TDoorGoMap = null;
		/// <summary>
		/// Builds Root, kept across level loads, with Static (which holds &lt;SceneName&gt;_TDoor),
		/// Anim and Halo under it. Then it reads the config, picks day or night, loads the CSV
		/// named SceneName_DayTime, and collects dependency names into SceneTexs and SceneMeshes
		/// for DelUnUsedAsset.
		/// </summary>
		public SceneBasicObjects(uint sceneId)
		{
			this.CsvScene = LSingleton<MCsv>.Instance.Get<ECsvScene>(sceneId, true);
			if (this.CsvScene == null)
			{
				LUtil.LogError("sceneId error !!!" + sceneId, false);
			}
			this.SceneName = this.CsvScene.resource;
			this.Root = new GameObject(this.SceneName);
			UnityEngine.Object.DontDestroyOnLoad(this.Root);
			this.StaticObj = new GameObject("Static");
			this.StaticObj.transform.parent = this.Root.transform;
			this.TDoorObj = new GameObject(this.SceneName + "_TDoor");
			this.TDoorObj.transform.parent = this.StaticObj.transform;
			this.AnimationObj = new GameObject("Anim");
			this.AnimationObj.transform.parent = this.Root.transform;
			this.HaloObj = new GameObject("Halo");
			this.HaloObj.transform.parent = this.Root.transform;
			// The config file name drops the last four characters of SceneName and adds ".conf",
			// so SceneName needs at least four characters.
			string path = SConfig.LocalSceneConfigDir + this.SceneName.Substring(0, this.SceneName.Length - 4) + ".conf";
			this.SceneConf = FileList.ReadJsonFile(path);
			this.DayTime = SceneLoader.getDayTime(this.SceneConf);
			this.TDoorGoMap = new Dictionary<string, GameObject>();
			this.CsvLoadScene = LSingleton<MCsv>.Instance.GetDict<ECsvLoadScene>(this.SceneName + "_" + this.DayTime, SConfig.LocalSceneConfigDir);
			foreach (ECsvBase current in this.CsvLoadScene.Values)
			{
				ECsvLoadScene eCsvLoadScene = current as ECsvLoadScene;
				PrefabDepsData prefabDepsData = null;
				if (SceneAssetsManager.Instance.PrefabDepsMap.TryGetValue(eCsvLoadScene.name, out prefabDepsData))
				{
					foreach (DepsObj current2 in prefabDepsData.TexDeps)
					{
						this.SceneTexs[current2.Name] = true;
					}
					foreach (DepsObj current3 in prefabDepsData.MeshDeps)
					{
						this.SceneMeshes[current3.Name] = true;
					}
				}
			}
		}
		/// <summary>
		/// The day or night section picked at construction; the lightmaps, render and camera blocks
		/// are read from it.
		/// </summary>
		public LitJson.JsonData DayTimeSceneConf
		{
			get
			{
				return this.SceneConf[this.DayTime];
			}
		}
		/// <summary>
		/// Quit destroys the root immediately; other reasons use Destroy, which takes effect later
		/// in the frame. Lightmap textures are destroyed immediately in either case, with asset
		/// destruction allowed.
		/// </summary>
		public void Clear(SceneLoader.SceneBasicObjects.ClearReason cr)
		{
			if (this.Root != null)
			{
				if (cr == SceneLoader.SceneBasicObjects.ClearReason.Quit)
				{
					UnityEngine.Object.DestroyImmediate(this.Root);
				}
				else
				{
					UnityEngine.Object.Destroy(this.Root);
				}
			}
			this.Root = null;
			if (this.Lightmaps != null)
			{
				LightmapData[] lightmaps = this.Lightmaps;
				for (int i = 0; i < lightmaps.Length; i++)
				{
					LightmapData lightmapData = lightmaps[i];
					if (lightmapData != null && lightmapData.lightmapFar != null)
					{
						UnityEngine.Object.DestroyImmediate(lightmapData.lightmapFar, true);
					}
					if (lightmapData != null && lightmapData.lightmapNear != null)
					{
						UnityEngine.Object.DestroyImmediate(lightmapData.lightmapNear, true);
					}
				}
			}
		}
		public enum ClearReason
		{
			SwitchScene,
			Quit
		}
	}

	/// <summary>
	/// CurrentScene is the live scene. LastScene is the previous one, kept and moved to z -1000
	/// unless it is a Login, Story or World scene, which is destroyed on the switch. CallGodScene
	/// is separate and Clear does not touch it.
	/// </summary>
	private class SceneBasicObjectsCache
	{
		public SceneLoader.SceneBasicObjects CurrentScene = null;
		public SceneLoader.SceneBasicObjects LastScene = null;
		public SceneLoader.SceneBasicObjects CallGodScene = null;
		public void InitCallGodScene()
		{
			if (this.CallGodScene == null)
			{
				this.CallGodScene = new SceneLoader.SceneBasicObjects(godCallSceneID_);
			}
		}
		/// <summary>
		/// Swaps current and last, returns the new current scene to the origin and re-enables its
		/// halo; the swapped-out scene goes through the same keep-or-destroy rule as on a normal
		/// switch.
		/// </summary>
		public void SwitchToLastScene()
		{
			SceneLoader.SceneBasicObjects currentScene = this.CurrentScene;
			this.CurrentScene = this.LastScene;
			this.LastScene = currentScene;
			this.dealLastScene(true);
			if (this.CurrentScene != null && this.CurrentScene.Root != null)
			{
				this.CurrentScene.Root.transform.localPosition = Vector3.zero;
				this.CurrentScene.HaloObj.SetActive(true);
			}
		}
		/// <summary>
		/// Destroys the scene from two loads back, together with any of its textures and meshes
		/// that the new, current and CallGodScene scenes do not use. Then it shifts current to last
		/// and installs the new scene.
		/// </summary>
		public void SwitchToNewScene(SceneLoader.SceneBasicObjects newSceneObj)
		{
			if (this.LastScene != null)
			{
				this.LastScene.Clear(SceneLoader.SceneBasicObjects.ClearReason.SwitchScene);
				this.DelUnUsedAsset(newSceneObj, this.CurrentScene, this.LastScene);
			}
			this.LastScene = this.CurrentScene;
			this.CurrentScene = newSceneObj;
			this.dealLastScene(false);
		}

		/// <summary>
		/// A texture or mesh is deleted only when none of the passed scenes and not CallGodScene
		/// lists it; a null scene counts as not listing it.
		/// </summary>
		private void DelUnUsedAsset(SceneLoader.SceneBasicObjects newSceneObj, SceneLoader.SceneBasicObjects curScene, SceneLoader.SceneBasicObjects delSceneObj)
		{
			foreach (string current in delSceneObj.SceneMeshes.Keys)
			{
				bool flag = (newSceneObj != null && newSceneObj.SceneMeshes.ContainsKey(current))
					|| (curScene != null && curScene.SceneMeshes.ContainsKey(current))
					|| (this.CallGodScene != null && this.CallGodScene.SceneMeshes.ContainsKey(current));
				if (!flag)
				{
					SceneAssetsManager.Instance.DestoryMesh(current);
				}
			}
			foreach (string current2 in delSceneObj.SceneTexs.Keys)
			{
				bool flag2 = (newSceneObj != null && newSceneObj.SceneTexs.ContainsKey(current2))
					|| (curScene != null && curScene.SceneTexs.ContainsKey(current2))
					|| (this.CallGodScene != null && this.CallGodScene.SceneTexs.ContainsKey(current2));
				if (!flag2)
				{
					SceneAssetsManager.Instance.DestoryTex(current2);
				}
			}
		}
		/// <summary>
		/// Login, Story and World scenes are not kept: they are destroyed at once, and their assets
		/// not needed by the current scene or CallGodScene are deleted. Any other last scene is
		/// moved 1000 units back along z and stays loaded.
		/// </summary>
		private void dealLastScene(bool isToLast = false)
		{
			if (this.LastScene != null)
			{
				ESceneType type = this.LastScene.CsvScene.type;
				if (type == ESceneType.Login || type == ESceneType.Story || type == ESceneType.World)
				{
					this.LastScene.Clear(SceneLoader.SceneBasicObjects.ClearReason.SwitchScene);
					this.DelUnUsedAsset(this.CurrentScene, null, this.LastScene);
					this.LastScene = null;
				}
				else
				{
					this.LastScene.Root.transform.localPosition = new Vector3(0f, 0f, -1000f);
				}
			}
		}
		/// <summary>
		/// Destroys the last and current scenes with the given reason and empties both slots;
		/// CallGodScene is kept.
		/// </summary>
		public void Clear(SceneLoader.SceneBasicObjects.ClearReason cr)
		{
			if (this.LastScene != null)
			{
				this.LastScene.Clear(cr);
				this.LastScene = null;
			}
			if (this.CurrentScene != null)
			{
				this.CurrentScene.Clear(cr);
				this.CurrentScene = null;
			}
		}
	}
}
