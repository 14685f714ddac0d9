/*
 * Keeps pooled Unity objects for item IDs through a shared PoolSpawner, one lazily created
 * instance per manager type. ReqSpawn registers a handler, and CheckPrefab looks up the item's
 * table row. If the pool lacks that prefab, the handler is queued under the asset name, and the
 * first handler queued starts the load and a timeout coroutine. PrefabCallback then builds the
 * pool prefab, wires its spawn and despawn hooks, and calls DoSpawn. DoSpawn stores the handler in
 * m_Hanlder so OnPrefabSpawned can map the new instance ID to it. OnPrefabDespawned later fires
 * DestroyCallBack and drops the handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetManager<T> where T : class, new()
{
    /// <summary>
    /// Seconds after a load starts before OnTimeOutFunc settles any handlers still queued under
    /// that asset name.
    /// </summary>
    const float TimeOutSecond = 12f;

	/// <summary>
	/// Handlers waiting on an asset load, keyed by asset name; only the first handler queued for a
	/// name triggers the load, and the rest share its callback.
	/// </summary>
	protected Dictionary<string, List<AssetHandler>> m_LoadingList = new Dictionary<string, List<AssetHandler>>();
    /// <summary>
    /// Handlers deferred to the end of the frame; OnDelayFunc spawns each one, then empties the
    /// list.
    /// </summary>
    protected List<AssetHandler> m_SpawningList = new List<AssetHandler>();
    /// <summary>
    /// Keyed by handler Index; entries are added by ReqSpawn and removed only through
    /// Del_Index2Hanlders.
    /// </summary>
    protected Dictionary<uint, AssetHandler> m_Index2Hanlders = new Dictionary<uint, AssetHandler>();
    /// <summary>
    /// Keyed by the spawned Transform's instance ID and filled by OnPrefabSpawned, so the despawn
    /// hook can find the owning handler.
    /// </summary>
    protected Dictionary<int, AssetHandler> m_Xform2Hanlders = new Dictionary<int, AssetHandler>();
    /// <summary>
    /// Per-instance AssetInfo built from the local scale the first time that instance is spawned.
    /// </summary>
    protected Dictionary<int, AssetInfo> m_Xform2Infos = new Dictionary<int, AssetInfo>();
    /// <summary>
    /// One instantiated material copy per item ID, reused by later handlers and destroyed in Clear.
    /// </summary>
    protected Dictionary<uint, Material> m_MaterialAssets = new Dictionary<uint, Material>();
    /// <summary>
    /// Last Version.version seen; a mismatch discards the cached instance.
    /// </summary>
    private static int version = 0;
	private static T m_Instance = null;

    /// <summary>
    /// A change in Version.version abandons the old instance and its pools. Example: the stored
    /// version is 0 and Version.version is 3, so the next access stores 3 and builds a new T.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (version != Version.version)
            {
                version = Version.version;
                m_Instance = null;
            }
            if(null == m_Instance)
            {
                m_Instance = new T();
            }
            return m_Instance;
        }
    }
    //不建议调用
    public void DeleteInstance()
    {
        m_Instance = null;
    }
    #region 私有函数
    protected void Add_Index2Hanlders(AssetHandler hanlder)
    {
        m_Index2Hanlders[hanlder.Index] = hanlder;
    }
    /// <summary>
    /// The state is set to Del before removal, so a later ReqDespawn on this handler only logs a
    /// warning instead of despawning twice.
    /// </summary>
    protected void Del_Index2Hanlders(AssetHandler hanlder)
    {
        hanlder.SetState(AssetHandler.eState.Del);
        m_Index2Hanlders.Remove(hanlder.Index);
        m_Xform2Hanlders.Remove(hanlder.InstanceID);
    }
    protected bool CheckPool()
    {
        if (pool == null || pool.Root == null)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Returns true without spawning when the handler left StartLoad/StartSpawn, for example after
    /// ReqDespawn set WaitDel during a load; the handler is then just dropped.
    /// </summary>
    protected bool DoSpawn(AssetHandler hanlder)
    {
        if (!CheckPool())
        {
            TimeOut(hanlder);
            return false;
        }

        if (hanlder.State != AssetHandler.eState.StartLoad
            && hanlder.State != AssetHandler.eState.StartSpawn)
        {
            Del_Index2Hanlders(hanlder);
            return true;
        }

        //记录
        m_Hanlder = hanlder;

        //Spawn
        Transform last;
        // With a parent, the instance spawns at the parent's pose, is reparented, and Pos becomes
        // its local position; a zero Dir keeps the parent's rotation.
        if (hanlder.Parent != null)
        {
            last = pool.Spawn(hanlder.ID, hanlder.Parent.position, hanlder.Parent.rotation);
            if (last != null)
            {
                last.parent = hanlder.Parent;
                last.localPosition = hanlder.Pos;
                if (hanlder.Dir != Vector3.zero)
                {
                    last.localRotation = Quaternion.Euler(hanlder.Dir);
                }
                if (pool.MatchLayer)
                {
                    LUtil.SetLayer(last, hanlder.Parent.gameObject.layer);
                }
            }
        }
        else
        {
            // Without a parent, Pos is a world position, and a zero Dir means identity rotation.
            Vector3 pos = hanlder.Pos;
            Quaternion dit = Quaternion.identity;
            if (hanlder.Dir != Vector3.zero)
            {
                dit = Quaternion.Euler(hanlder.Dir);
            }
            last = pool.Spawn(hanlder.ID, pos, dit);
        }

        // On success the order is state Spawned, the subclass hook, then CreateCallBack. A
        // positive DestroyDelay schedules the despawn at once; for example, 2 despawns it after 2
        // seconds. A null spawn times the handler out.
        if (last != null)
        {
            hanlder.SetAsset(last);
            hanlder.SetState(AssetHandler.eState.Spawned);
            DoDoSpawnEx(hanlder);
            if (hanlder.CreateCallBack != null)
            {
                hanlder.CreateCallBack(hanlder);
            }
            if (hanlder.DestroyDelay > 0f)
            {
                DoDespawn(hanlder, hanlder.DestroyDelay);
            }
            return true;
        }
        else
        {
            TimeOut(hanlder);
            return false;
        }
    }
    /// <summary>
    /// InstanceID 0 means no instance exists, so DestroyCallBack runs here directly. Otherwise the
    /// callback and cleanup wait for the pool's OnDespawned hook.
    /// </summary>
    protected bool DoDespawn(AssetHandler hanlder, float delay)
    {
        if (!CheckPool() || hanlder.InstanceID == 0)
        {
            if (hanlder.DestroyCallBack != null)
            {
                hanlder.DestroyCallBack(hanlder);
            }
            Del_Index2Hanlders(hanlder);
            return false;
        }

        if (delay > 0f)
        {
            pool.DespawnAfterSeconds(hanlder.InstanceID, delay);
        }
        else
        {
            pool.Despawn(hanlder.InstanceID);
        }
        return true;
    }
    /// <summary>
    /// 前端处理材质实例化
    /// </summary>
    protected void MaterialCallback(Dictionary<string, Object> objs)
    {
        List<AssetHandler> hanlders;
        Texture texture;
        Material newMat;

        foreach (var pair in objs)
        {
            if (m_LoadingList.TryGetValue(pair.Key, out hanlders))
            {
                if (pair.Value != null)
                {
                    foreach(var hanlder in hanlders)
                    {
                        if (!m_MaterialAssets.ContainsKey(hanlder.ID))
                        {
                            texture = ((Material)pair.Value).mainTexture;
                            newMat = (Material)GameObject.Instantiate(pair.Value, Vector3.one * -100f, Quaternion.identity);
                            m_MaterialAssets[hanlder.ID] = newMat;
                        }
                        DoChangeMaterial(hanlder);
                    }
                }
                else
                {
                    LUtil.LogError("MaterialCallback is Null:" + pair.Key, false);
                }
                m_LoadingList.Remove(pair.Key);
            }
        }
    }
    /// <summary>
    /// 改变对象材质
    /// </summary>
    protected void DoChangeMaterial(AssetHandler hanlder)
    {
        // Does nothing unless the object has a Renderer and a cached material exists for its ID;
        // it assigns renderer.material.
        if (hanlder.Xform != null)
        {
            Renderer rdr = hanlder.Xform.GetComponent<Renderer>();
            Material mat = null;
            if (rdr != null && m_MaterialAssets.TryGetValue(hanlder.ID, out mat))
            {
                rdr.material = mat;
            }
        }
    }

    /// <summary>
    /// Both callbacks fire with the state set to TimeOut, so CreateCallBack receivers must check
    /// State before using the asset.
    /// </summary>
    protected void TimeOut(AssetHandler hanlder)
    {
        hanlder.SetState(AssetHandler.eState.TimeOut);
        if (hanlder.CreateCallBack != null)
        {
            hanlder.CreateCallBack(hanlder);
        }
        if (hanlder.DestroyCallBack != null)
        {
            hanlder.DestroyCallBack(hanlder);
        }
        Del_Index2Hanlders(hanlder);
    }
    // A prefab the loader could not find times its handler out instead of being instantiated.
    protected bool PrefabMissing(KeyValuePair<string, UnityEngine.Object> pair, AssetHandler hanlder)
    {
        // Returns true once the handler has been timed out, telling PrefabCallback to skip it.
        if (pair.Value != null)
        {
            return false;
        }
        LUtil.LogError("PrefabCallback is Null:" + pair.Key, false);
        TimeOut(hanlder);
        return true;
    }
    /// <summary>
    /// The flag allows only one pending end-of-frame coroutine. That coroutine runs on the pool's
    /// component, so pool must be set.
    /// </summary>
    protected void OpenDelayFunc()
    {
        if (!isOpenDelayFunc)
        {
            isOpenDelayFunc = true;
            pool.StartCoroutine(IEDelayFunc());
        }
    }
    private bool isOpenDelayFunc = false;
    private IEnumerator IEDelayFunc()
    {
        yield return new WaitForEndOfFrame();

        OnDelayFunc();
        isOpenDelayFunc = false;
    }
    protected void OnDelayFunc()
    {
        foreach (var hanlder in m_SpawningList)
        {
            DoSpawn(hanlder);
        }
        m_SpawningList.Clear();
    }
    protected void OpenTimeOutCheck(string name)
    {
        pool.StartCoroutine(IETimeOutCheck(name));
    }
    private IEnumerator IETimeOutCheck(string name)
    {
        yield return new WaitForSeconds(TimeOutSecond);
        OnTimeOutFunc(name);
    }
    /// <summary>
    /// Pending handlers time out, spawned ones are despawned, and WaitDel ones are dropped. The
    /// list is emptied but its key stays, so the next CheckPrefab for that name sees Count 1 and
    /// loads again. If the load already finished, PrefabCallback removed the key and nothing
    /// happens.
    /// </summary>
    protected void OnTimeOutFunc(string name)
    {
        List<AssetHandler> hanlders;
        if (m_LoadingList.TryGetValue(name, out hanlders))
        {
            foreach(var hanlder in hanlders)
            {
                switch(hanlder.State)
                {
                    case AssetHandler.eState.StartSpawn:
                    case AssetHandler.eState.StartLoad:
                        TimeOut(hanlder);
                        break;
                    case AssetHandler.eState.Spawned:
                        ReqDespawn(hanlder);
                        break;
                    case AssetHandler.eState.WaitDel:
                        Del_Index2Hanlders(hanlder);
                        break;
                    default:
                        LUtil.LogError(string.Concat("Error LoadingList State:",
                            hanlder.State," id:",hanlder.ID, " pool type: ", pool.m_PoolType), false);
                        break;
                }
            }
            hanlders.Clear();
        }
    }
    /// <summary>
    /// A times value of 0 marks this instance's first spawn. The link relies on m_Hanlder matching
    /// the item ID; on a mismatch no link is made, and its despawn later fires no callbacks.
    /// </summary>
    protected void OnPrefabSpawned(int instanceID, int times, uint uid, Transform inst)
    {
        if (times == 0)
        {
            Add_Xform2Infos(instanceID, inst);
        }

        if (m_Hanlder != null && m_Hanlder.ID == uid)
        {
            m_Xform2Hanlders[instanceID] = m_Hanlder;
        }
        else
        {
            LUtil.LogError("m_Hanlder Error", false);
        }
    }
    /// <summary>
    /// Later despawns of a reused instance keep its info and call the Reset hook; a times value of
    /// 0 removes the info.
    /// </summary>
    protected void OnPrefabDespawned(int instanceID, int times, uint uid, Transform inst)
    {
        AssetHandler hanlder;
        if (m_Xform2Hanlders.TryGetValue(instanceID, out hanlder))
        {
            if (hanlder.DestroyCallBack != null)
            {
                hanlder.DestroyCallBack(hanlder);
            }
            Del_Index2Hanlders(hanlder);
        }
        if (times == 0)
        {
            Del_Xform2Infos(instanceID);
        }
        else
        {
            Reset_Xform2Infos(instanceID);
        }
    }

    //预加载预制件
    protected virtual bool CheckPrefab(AssetHandler hanlder)
    {
        // Returns true when the pool already holds prefab fid, so the caller spawns at once.
        // Example: three requests for one asset before it loads; the first starts LoadItem and the
        // timer, the other two only queue, and all three spawn in PrefabCallback.
        var item = LSingleton<MCsv>.Instance.Get<ECsvItemModel>(hanlder.ID, true);
        if (!pool.ContainsKey(item.fid))
        {
            //开始预加载
            string name = item.asset;
            if (!m_LoadingList.ContainsKey(name))
            {
                m_LoadingList[name] = new List<AssetHandler>();
            }
            m_LoadingList[name].Add(hanlder);
            if (m_LoadingList[name].Count == 1)
            {
                Main.AssetLoader.LoadItem(new string[] { name }, PrefabCallback, false);
                OpenTimeOutCheck(name);
            }
            return false;
        }
        return true;
    }

    //预加载预制件回调
    protected virtual void PrefabCallback(Dictionary<string, Object> objs)
    {
        List<AssetHandler> hanlders;
        ECsvItemModel item;
        GameObject go;
        IPoolPrefab prefab;
        foreach (var pair in objs)
        {
            // The template is created once per fid, so later handlers in the same list find
            // ContainsKey true and go straight to DoSpawn.
            if (m_LoadingList.TryGetValue(pair.Key, out hanlders))
            {
                foreach (var hanlder in hanlders)
                {
                    item = LSingleton<MCsv>.Instance.Get<ECsvItemModel>(hanlder.ID, true);
                    if (!pool.ContainsKey(item.fid))
                    {
                        if (PrefabMissing(pair, hanlder))
                            continue;
                        go = (GameObject)GameObject.Instantiate(pair.Value as GameObject, Vector3.one * -100f, Quaternion.identity);
                        go.name = pair.Value.name;
                        prefab = pool.CreatePoolPrefab(item.fid, go.transform);
                        prefab.OnSpawned = OnPrefabSpawned;
                        prefab.OnDespawned = OnPrefabDespawned;
                        pool.AddPoolPrefab(prefab);
                    }
                    DoSpawn(hanlder);
                }
                m_LoadingList.Remove(pair.Key);
            }
        }
    }
    protected virtual void Add_Xform2Infos(int instanceID, Transform xform)
    {
        // A null transform records no info.
        if (xform != null)
        {
            AssetInfo info = new AssetInfo(xform.localScale);
            m_Xform2Infos[instanceID] = info;
        }
    }
    protected virtual void Del_Xform2Infos(int instanceID)
    {
        m_Xform2Infos.Remove(instanceID);
    }
    protected virtual void Reset_Xform2Infos(int instanceID)
    {
    }
    /// <summary>
    /// Subclass hook, called after the state becomes Spawned and before CreateCallBack.
    /// </summary>
    protected virtual void DoDoSpawnEx(AssetHandler hanlder)
    {
    }
    #endregion
    #region 公共函数
    /// <summary>
    /// 载入资产池
    /// </summary>
    public virtual void InitPool()
    {
    }
    /// <summary>
    /// 请求资产
    /// </summary>
    public bool ReqSpawn(AssetHandler hanlder)
    {
        // When SetState refuses the transition, nothing is registered and false is returned. True
        // also covers spawns still waiting on a load.
        if (!CheckPool())
        {
            InitPool();
        }
        if (hanlder.SetState(AssetHandler.eState.StartSpawn))
        {
            Add_Index2Hanlders(hanlder);
            if (CheckPrefab(hanlder))
            {
                DoSpawn(hanlder);
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// 唯一资产 并且 卸载考虑非正常卸载
    /// </summary>
    public void ReqSingleSpawn(AssetHandler hanlder)
    {
        // Keeps at most one current handler per item ID. The previous one is despawned, or marked
        // WaitDel if still loading. That old entry may already be finished, which makes ReqDespawn
        // log a warning.
        AssetHandler oldhanlder;
        if (m_SingleHanlders.TryGetValue(hanlder.ID, out oldhanlder))
        {
            //考虑补加载情况
            ReqDespawn(oldhanlder, 0f);
        }
        ReqSpawn(hanlder);
        m_SingleHanlders[hanlder.ID] = hanlder;
    }
    /// <summary>
    /// 请求释放
    /// </summary>
    public bool ReqDespawn(AssetHandler hanlder, float delay = 0f)
    {
        if (hanlder == null)
        {
            return false;
        }
        // Without a pool the GameObject is destroyed directly, and no callbacks fire.
        if (!CheckPool())
        {
            if (hanlder.GO != null)
            {
                GameObject.Destroy(hanlder.GO);
            }
            return false;
        }

        bool ret = true;
        switch (hanlder.State)
        {
            case AssetHandler.eState.Init:
                LUtil.LogError(string.Concat("ReqDespawn ItemHanlder never Spawn!!!! id:", hanlder.ID, " index:", hanlder.Index), false);
                ret = false;
                break;
            case AssetHandler.eState.StartSpawn:
            case AssetHandler.eState.StartLoad:
                // Cancels a pending spawn: DoSpawn later sees WaitDel and drops the handler.
                hanlder.SetState(AssetHandler.eState.WaitDel);
                break;
            case AssetHandler.eState.Spawned:
                DoDespawn(hanlder, delay);
                break;
            case AssetHandler.eState.WaitDel:
            case AssetHandler.eState.TimeOut:
            case AssetHandler.eState.Del:
                LUtil.LogWarning(string.Concat("ReqDespawn Mult Times!!!!! ItemHanlder id:", hanlder.ID, " index:", hanlder.Index, " state:", hanlder.State), false);
                ret = false;
                break;
        }
        return ret;
    }
    /// <summary>
    /// 请求预加载 旧接口 暂时保留 重新加载请先调用清除缓存
    /// </summary>
    public void ReqPreLoad(AssetHandler hanlder)
    {
        // If the prefab is already pooled, this spawns and despawns at once. If it is loading, the
        // handler becomes WaitDel, so the load still creates the pool prefab but nothing is
        // spawned.
        ReqSpawn(hanlder);
        ReqDespawn(hanlder);
    }
    /// <summary>
    /// 清除资产池缓存
    /// </summary>
    public virtual bool Clear(PoolSpawner.ClearCache cr)
    {
        // Bookkeeping is cleared even without a pool, and pending handlers get no callbacks; false
        // means only that no pool was there to clear.
        m_LoadingList.Clear();
        m_SpawningList.Clear();

        m_Xform2Infos.Clear();
        m_Xform2Hanlders.Clear();
        m_Index2Hanlders.Clear(); 
        m_SingleHanlders.Clear();

        foreach (var mat in m_MaterialAssets.Values)
        {
            GameObject.Destroy(mat);
        }
        m_MaterialAssets.Clear();

        if (!CheckPool())
        {
            return false;
        }

        pool.Clear(cr);
        return true;
    }
    #endregion
    #region 基类 
    /// <summary>
    ///  最新管理器
    /// </summary>
    protected PoolSpawner pool;
    /// <summary>
    /// The handler most recently passed to pool.Spawn; OnPrefabSpawned reads it.
    /// </summary>
    protected AssetHandler m_Hanlder;
    #endregion
    #region 特殊类型
    /// <summary>
    /// Current single-spawn handler per item ID; Clear empties it.
    /// </summary>
    protected Dictionary<uint, AssetHandler> m_SingleHanlders = new Dictionary<uint, AssetHandler>();
    #endregion
}
