/*
 * Builds character models from pooled prefabs: each avatar's main model is spawned from the pool,
 * and its head and body parts are re-skinned by copying a mesh, a material and bone bindings from
 * other pooled prefabs, while non-skinned parts are equipped through ItemManager. Loads are merged
 * through m_LoadingList, keyed by asset path: only the first waiting handler starts LoadCharacter,
 * and the callback instantiates one template, registers it in the pool and then serves every
 * queued handler. Each part reports to CheckCreateCallBack, and once EAvatar says all parts are
 * initialised the avatar's create callback fires once. Actor-level spawning first despawns, then
 * spawns the mount and the avatar with a shared countdown. After that it hands the result to role,
 * general or UI callbacks, which attach controllers, a shadow, a camera or UI placement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Asset manager for actors: pool keys are model ids from ECsvActorModel, and every tracked
/// instance gets an ActorAssetInfo holding its own origin transform.
/// </summary>
public class ActorManager : AssetManager<ActorManager>
{
    /// <summary>
    /// Gives each instance an empty GameObject, named after the instance ID and placed under one
    /// shared "ActorOrigin" root; OnMainModelCallBack hands that transform to the avatar as
    /// eAvatar.origin.
    /// </summary>
    public class ActorAssetInfo : AssetInfo
    {
        private static Transform m_ActorOrigin;
        private Transform m_Origin;
        public ActorAssetInfo(int instanceID) : base(Vector3.zero)
        {
            // The shared root is created by the first constructor that finds it null. Unity's
            // overloaded null test is also true for a destroyed object, so the next constructor
            // after a destroy builds a fresh root.
            if (m_ActorOrigin == null)
            {
                GameObject root = new GameObject("ActorOrigin");
                m_ActorOrigin = root.transform;
                m_ActorOrigin.position = Vector3.zero;
                m_ActorOrigin.rotation = Quaternion.identity;
            }
            // The child is named with the instance ID as text; for example, instance -4812 gets a
            // child called "-4812".
            GameObject origin = new GameObject(instanceID.ToString());
            origin.transform.parent = m_ActorOrigin;
            m_Origin = origin.transform;
        }
        public Transform Origin
        {
            get { return m_Origin; }
        }
    }
    /// <summary>
    /// A null transform gets no info. The indexer replaces an existing entry for the same instance
    /// ID, where Add would throw.
    /// </summary>
    protected override void Add_Xform2Infos(int instanceID, Transform xform)
    {
        if (xform != null)
        {
            ActorAssetInfo info = new ActorAssetInfo(instanceID);
            m_Xform2Infos[instanceID] = info;
        }
    }
    protected override void Del_Xform2Infos(int instanceID)
    {
        AssetInfo info;
        if (m_Xform2Infos.TryGetValue(instanceID, out info))
        {
            ActorAssetInfo actorInfo = info as ActorAssetInfo;
            // The per-instance origin object is destroyed before the entry is removed, so the
            // child under ActorOrigin does not outlive its info.
            if (actorInfo.Origin != null) GameObject.Destroy(actorInfo.Origin.gameObject);
            m_Xform2Infos.Remove(instanceID);
        }
    }
    private void LoadCharacter(string name, AssetLoader.LoadCallback callback)
    {
        Main.AssetLoader.LoadCharacter(new string[] { name }, callback);
        // The timeout watch is keyed by the same asset name that was passed to the loader.
        OpenTimeOutCheck(name);
    }
    /// <summary>
    /// Returns true only when the pool already holds a prefab for hanlder.ID. Otherwise it returns
    /// false, and with no CSV row the handler is simply not spawned. When the row exists, the
    /// handler is queued under csv.asset. Example: three handlers for one id arrive before the load
    /// ends; the first creates the list (Count 1) and starts the load, and the second and third
    /// only append (Count 2 and 3), so one load serves all three.
    /// </summary>
    protected override bool CheckPrefab(AssetHandler hanlder)
    {
        if (!pool.ContainsKey(hanlder.ID))
        {
            ECsvActorModel csv = LSingleton<MCsv>.Instance.Get<ECsvActorModel>(hanlder.ID);
            if (csv == null)
            {
                return false;
            }
            string path = csv.asset;
            if (!m_LoadingList.ContainsKey(path))
            {
                m_LoadingList[path] = new List<AssetHandler>();
            }
            m_LoadingList[path].Add(hanlder);
            if (m_LoadingList[path].Count == 1)
            {
                LoadCharacter(path, PrefabCallback);
            }
            return false;
        }
        return true;
    }
    /// <summary>
    /// For every loaded asset whose key matches a pending path, the handlers are dispatched in
    /// queue order. The first handler of an id creates the template; later handlers with the same
    /// id find it through pool.ContainsKey and only spawn. Handlers flagged by PrefabMissing are
    /// skipped and never reach DoSpawn.
    /// </summary>
    protected override void PrefabCallback(Dictionary<string, UnityEngine.Object> objs)
    {
        List<AssetHandler> handlers;
        foreach (KeyValuePair<string, UnityEngine.Object> kvp in objs)
        {
            if (m_LoadingList.TryGetValue(kvp.Key, out handlers))
            {
                foreach (AssetHandler hanlder in handlers)
                {
                    if (!pool.ContainsKey(hanlder.ID))
                    {
                        if (PrefabMissing(kvp, hanlder))
                            continue;
                        // The template is instantiated at (-100, -100, -100), not at the origin,
                        // because Vector3.one is scaled by -100.
                        GameObject xform = UnityEngine.Object.Instantiate(kvp.Value as GameObject, Vector3.one * -100, Quaternion.identity) as GameObject;
                        // Instantiate adds "(Clone)" to the name, so the asset's own name is
                        // restored on the template.
                        xform.name = kvp.Value.name;
                        // Only templates made here get the spawn and despawn hooks; the templates
                        // ModelCallback registers serve as mesh sources only.
                        IPoolPrefab prefab = pool.CreatePoolPrefab(hanlder.ID, xform.transform);
                        prefab.OnSpawned = OnPrefabSpawned;
                        prefab.OnDespawned = OnPrefabDespawned;
                        pool.AddPoolPrefab(prefab);
                    }
                    DoSpawn(hanlder);
                }
                // The path is removed once its handlers are served, so a later request for it
                // starts a new load instead of appending to a finished list.
                m_LoadingList.Remove(kvp.Key);
            }
        }
    }
    /// <summary>
    /// Cache of skinned renderers per pooled prefab id and part, filled on the first GetSkinRender
    /// call for that id and emptied by Clear.
    /// </summary>
    private Dictionary<uint, Dictionary<EAvatar.Type, SkinnedMeshRenderer>> m_SkinRenders = new Dictionary<uint, Dictionary<EAvatar.Type, SkinnedMeshRenderer>>();
    /// <summary>
    /// An id of 0 means the part has no model and yields null. On the first request for an id, the
    /// pooled prefab's SkinnedMeshRenderers are scanned by name: a name containing "_Head" fills
    /// Head, otherwise a name containing "_Body" fills Body, and a later match overwrites an
    /// earlier one. Example: children "m_Head", "m_Body" and "m_Hair" cache Head and Body, ignore
    /// Hair, and any other part returns null.
    /// </summary>
    private SkinnedMeshRenderer GetSkinRender(uint id, EAvatar.Type part)
    {
        if (id == 0)
        {
            return null;
        }
        Dictionary<EAvatar.Type, SkinnedMeshRenderer> skinRenders;
        if (!m_SkinRenders.TryGetValue(id, out skinRenders))
        {
            // The dictionary is stored before the prefab lookup, so when the prefab is absent an
            // empty entry stays cached. Later calls for that id then return null without
            // rescanning until Clear runs.
            m_SkinRenders[id] = skinRenders = new Dictionary<EAvatar.Type, SkinnedMeshRenderer>();
            Transform xform = pool.Prefab(id);
            if (xform != null)
            {
                SkinnedMeshRenderer[] renders = xform.GetComponentsInChildren<SkinnedMeshRenderer>();
                foreach (SkinnedMeshRenderer render in renders)
                {
                    if (render.name.Contains("_Head"))
                    {
                        skinRenders[EAvatar.Type.Head] = render;
                    }
                    else if (render.name.Contains("_Body"))
                    {
                        skinRenders[EAvatar.Type.Body] = render;
                    }
                }
            }
            else
            {
                LUtil.LogError("Error!!! Need Init Actor Prefab " + id);
            }
        }
        SkinnedMeshRenderer skinRender;
        if (skinRenders.TryGetValue(part, out skinRender))
        {
            return skinRender;
        }
        return null;
    }

    /// <summary>
    /// Returns false only when the handler refuses the StartSpawn state. Otherwise the handler is
    /// indexed and true is returned, whether the model is applied now or later from ModelCallback.
    /// </summary>
    private bool ReqChangeModel(AssetHandler hanlder, EAvatar.Type type)
    {
        if (!hanlder.SetState(AssetHandler.eState.StartSpawn))
        {
            return false;
        }
        Add_Index2Hanlders(hanlder);
        if (CheckModel(hanlder, type))
        {
            DoChangeModel(hanlder, type);
        }
        return true;
    }
    private bool CheckModel(AssetHandler hanlder, EAvatar.Type type)
    {
        // hanlder.ID is the part's model id, and csv.fid is the id of the pooled prefab that
        // supplies the skinned meshes.
        ECsvActorModel csv = LSingleton<MCsv>.Instance.Get<ECsvActorModel>(hanlder.ID);
        if (csv == null)
        {
            EAvatar eAvatar = hanlder.CreateParam as EAvatar;
            CheckCreateCallBack(eAvatar, type);
            // With no row, the part is reported done and true is returned, so ReqChangeModel still
            // goes on to DoChangeModel.
            return true;
        }

        // Pool presence is checked by fid, but the queue is keyed by asset path. m_LoadingList is
        // the same map CheckPrefab and checkMaterial use, so the handlers queued under one path
        // are served by whichever callback the first request gave to LoadCharacter.
        if (!pool.ContainsKey(csv.fid))
        {
            string path = csv.asset;
            if (!m_LoadingList.ContainsKey(path))
            {
                m_LoadingList[path] = new List<AssetHandler>();
            }
            m_LoadingList[path].Add(hanlder);
            if (m_LoadingList[path].Count == 1)
            {
                LoadCharacter(path, ModelCallback);
            }
            return false;
        }
        return true;
    }
    private void ModelCallback(Dictionary<string, UnityEngine.Object> objs)
    {
        List<AssetHandler> handlers;
        foreach (KeyValuePair<string, UnityEngine.Object> kvp in objs)
        {
            if (m_LoadingList.TryGetValue(kvp.Key, out handlers))
            {
                foreach (AssetHandler hanlder in handlers)
                {
                    ECsvActorModel csv = LSingleton<MCsv>.Instance.Get<ECsvActorModel>(hanlder.ID);
                    // The template is registered under fid, not under the handler's id, and it
                    // gets no spawn hooks; it is only read by GetSkinRender.
                    if (!pool.ContainsKey(csv.fid))
                    {
                        GameObject xform = UnityEngine.Object.Instantiate(kvp.Value as GameObject, Vector3.one * -100, Quaternion.identity) as GameObject;
                        xform.name = kvp.Value.name;
                        IPoolPrefab prefab = pool.CreatePoolPrefab(csv.fid, xform.transform);
                        pool.AddPoolPrefab(prefab);
                    }
                    // The part type comes from the CSV row, not from the type first passed to
                    // ReqChangeModel.
                    DoChangeModel(hanlder, csv.type);
                }
                m_LoadingList.Remove(kvp.Key);
            }
        }
    }
    /// <summary>
    /// If the pool is gone, the handler goes to TimeOut and false is returned. A handler that has
    /// left StartLoad and StartSpawn, for example one despawned while waiting, is dropped from the
    /// index with true and nothing changes. Otherwise no new instance is made: the handler is bound
    /// to the part's existing transform inside the main model.
    /// </summary>
    public bool DoChangeModel(AssetHandler hanlder, EAvatar.Type type)
    {
        if (!CheckPool())
        {
            TimeOut(hanlder);
            return false;
        }
        if (hanlder.State != AssetHandler.eState.StartLoad && hanlder.State != AssetHandler.eState.StartSpawn)
        {
            Del_Index2Hanlders(hanlder);
            return true;
        }
        EAvatar eAvatar = hanlder.CreateParam as EAvatar;
        EAvatar.Part tEAvatar = eAvatar.Get(type);
        hanlder.SetAsset(tEAvatar.xform);
        hanlder.SetState(AssetHandler.eState.Spawned);
        doChangeModelEx(hanlder, type);
        return true;
    }

    /// <summary>
    /// Every exit path ends in CheckCreateCallBack for this part, error paths included, so the
    /// avatar's count of ready parts moves on even when a part cannot be skinned.
    /// </summary>
    private void doChangeModelEx(AssetHandler hanlder, EAvatar.Type type)
    {
        EAvatar eAvatar = hanlder.CreateParam as EAvatar;
        ECsvActorModel csv = LSingleton<MCsv>.Instance.Get<ECsvActorModel>(hanlder.ID);
        if (csv == null)
        {
            CheckCreateCallBack(eAvatar, type);
            return;
        }
        EAvatar.Part temp = eAvatar.Get(type);
        // The avatar's own renderer for this part must be a SkinnedMeshRenderer; it is the target
        // that receives the copied mesh.
        temp.renderTo = temp.render as SkinnedMeshRenderer;
        if (temp.renderTo == null)
        {
            LUtil.LogError(eAvatar.id + " model:"+csv.id + " fid:" + csv.fid + " | " + csv.asset + " can not find:" + temp.renderTo);
            CheckCreateCallBack(eAvatar, type);
            return;
        }
        // The source renderer is read from the fid prefab through the name-based cache.
        SkinnedMeshRenderer from = GetSkinRender(csv.fid, type);
        if (from == null)
        {
            LUtil.LogError("model:" + csv.id + " fid:" + csv.fid + " " + csv.asset + " can not find Part " + type);
            CheckCreateCallBack(eAvatar, type);
            return;
        }
        // Bones are remapped by name onto the avatar's own skeleton. Bones the avatar lacks keep
        // an empty slot, so the array stays aligned with the source mesh's bone indices.
        List<Transform> bones = new List<Transform>();
        // Example: source bones Hips, Spine and Cape, with the avatar lacking Cape, give the array
        // avatar Hips, avatar Spine, null.
        for (int i = 0; i < from.bones.Length; ++i)
        {
            Transform bone;
            if (eAvatar.bones.TryGetValue(from.bones[i].name, out bone))
            {
                bones.Add(bone);
            }
            else
            {
                bones.Add(null);
            }
        }
        temp.renderTo.sharedMesh = from.sharedMesh;
        temp.renderTo.bones = bones.ToArray();
        temp.renderTo.material = from.material;
        // A non-empty material column means this model uses a separately loaded material asset on
        // top of the copied one.
        if (!string.IsNullOrEmpty(csv.material))
        {
            // Loaded means the material asset is cached and can be applied now; Loading means
            // another handler already started the load and this one waits on it.
            CheckMaterialState materialRet = checkMaterial(hanlder);
            if (materialRet == CheckMaterialState.Loaded)
            {
                DoChangeMaterial(hanlder);
            }
            else if (materialRet == CheckMaterialState.NotLoading)
            {
                // Here this handler started a new load, and it is already queued by checkMaterial.
                // The mesh is removed until the load returns, so the part is not drawn with the
                // wrong material. The lambda captures the mesh and puts it back before
                // MaterialCallback runs. Unity's null test also covers a renderer destroyed during
                // the load.
                var fromMesh = from.sharedMesh;
                temp.renderTo.sharedMesh = null;
                Main.AssetLoader.LoadCharacter(new string[] { csv.material }, (dictionary) =>
                {
                    if (temp.renderTo != null) temp.renderTo.sharedMesh = fromMesh;
                    MaterialCallback(dictionary);
                });
            }
        }
        // Only the Body part carries level effects. Old effects are cleared first, and new ones
        // are added only when advance is between 1 and 9.
        if (type == EAvatar.Type.Body)
        {
            temp.ClearFx();
            if (temp.advance > 0 && temp.advance <= 9)
            {
                // Level 1 is the default list, so any level outside 0 to 3 uses level1.
                uint[] levelFx = csv.level1;
                switch (temp.level)
                {
                    case 0:
                        levelFx = csv.level0;
                        break;
                    case 1:
                        levelFx = csv.level1;
                        break;
                    case 2:
                        levelFx = csv.level2;
                        break;
                    case 3:
                        levelFx = csv.level3;
                        break;
                }
                if (levelFx != null)
                {
                    for (int i = 0; i < levelFx.Length; ++i)
                    {
                        uint id = levelFx[i];
                        // The row id is the base id plus advance. Example: levelFx [5000] with
                        // advance 3 reads ECsvFx row 5003, spawns that row's id and stores it
                        // under bind1; a later row with the same bind1 replaces the earlier entry.
                        ECsvFx common = LSingleton<MCsv>.Instance.Get<ECsvFx>(id + temp.advance);
                        temp.fxs[common.bind1] = FxManager.Instance.ReqSpawnArray(common.id, eAvatar, false);
                    }
                }
            }
        }
        CheckCreateCallBack(eAvatar, type);
    }
    #region checkMaterial

    private enum CheckMaterialState
    {
        NotLoading,
        Loading,
        Loaded
    }
    /// <summary>
    /// The loaded check is keyed by hanlder.ID, but the queue is keyed by the material path. The
    /// first requester is queued and gets NotLoading, so the caller must start the load itself;
    /// later requesters are appended and get Loading.
    /// </summary>
    private CheckMaterialState checkMaterial(AssetHandler hanlder)
    {
        if (!m_MaterialAssets.ContainsKey(hanlder.ID))
        {
            ECsvActorModel csv = LSingleton<MCsv>.Instance.Get<ECsvActorModel>(hanlder.ID);
            string path = csv.material;
            if (!m_LoadingList.ContainsKey(path))
            {
                List<AssetHandler> lists = new List<AssetHandler>();
                m_LoadingList[path] = lists;
                lists.Add(hanlder);
                return CheckMaterialState.NotLoading;
            }
            m_LoadingList[path].Add(hanlder);
            return CheckMaterialState.Loading;
        }
        return CheckMaterialState.Loaded;
    }
    #endregion
    #region InitPool
    public override void InitPool()
    {
        pool = PoolManager.Create(PoolType.Actor);
    }
    public override bool Clear(PoolSpawner.ClearCache cr)
    {
        // The renderer cache points into pooled prefabs, so it is emptied together with the pool
        // and rebuilt on the next GetSkinRender.
        m_SkinRenders.Clear();
        return base.Clear(cr);
    }
    #endregion
    #region OnMainModelCallBack

    /// <summary>
    /// Reflects the last SetActive value that was applied while a role camera existed.
    /// </summary>
    public bool IsShow
    {
        get { return m_IsShow; }
        private set { m_IsShow = value; }
    }

    /// <summary>
    /// 3 &lt;&lt; 20 is 0x300000, bits 20 and 21, so this shows or hides Unity layers 20 and 21 in
    /// the main camera. Without a role camera, neither the mask nor m_IsShow changes.
    /// </summary>
    public void SetActive(bool b)
    {
        if (LSingleton<MRole>.Instance.camera != null)
        {
            m_IsShow = b;
            if (b)
                LSingleton<MRole>.Instance.camera.mainCamera.cullingMask |= 3 << 20;
            else
                LSingleton<MRole>.Instance.camera.mainCamera.cullingMask &= ~(3 << 20);
        }
    }
    private bool m_IsShow = true;
    /// <summary>
    /// Runs only for a successful main-model spawn. It scales the instance and initialises the
    /// avatar's transform. A CapsuleCollider becomes a trigger, and its sizes are scaled into the
    /// avatar; for example, height 2 at scale 1.5 gives eAvatar.height 3. The avatar also gets its
    /// origin, and then UpdateAvatar fills in the parts.
    /// </summary>
    private void OnMainModelCallBack(AssetHandler hanlder)
    {
        if (hanlder.IsSucc())
        {
            EAvatar eAvatar = hanlder.CreateParam as EAvatar;
            hanlder.Xform.localScale = Vector3.one * eAvatar.scale;
            eAvatar.InitXform(hanlder.Xform);
            CapsuleCollider cc = hanlder.Xform.GetComponent<CapsuleCollider>();
            if (cc != null)
            {
                hanlder.Xform.collider.isTrigger = true;
                eAvatar.height = cc.height * hanlder.Xform.localScale.y;
                eAvatar.radius = cc.radius * hanlder.Xform.localScale.x;
            }

            AssetInfo assetInfo;
            if (m_Xform2Infos.TryGetValue(hanlder.InstanceID, out assetInfo))
            {
                ActorAssetInfo actorInfo = assetInfo as ActorAssetInfo;
                eAvatar.origin = actorInfo.Origin;
            }
            UpdateAvatar(eAvatar);
        }
    }
    public void UpdateAvatar(EAvatar eAvatar)
    {
        eAvatar.ResetInit();
        // Casts the values 1 to 6 to EAvatar.Type; value 0 is never visited by this loop.
        for (uint m = 1; m < 7; ++m)
        {
            EAvatar.Type type = (EAvatar.Type)m;
            EAvatar.Part part = eAvatar.Get(type);
            if (eAvatar.IsSkinned(type))
            {
                // A skinned part with its own id gets a new handler and may wait on a load; the
                // previous part.hanlder is overwritten here without being despawned.
                if (part.id != 0)
                {
                    part.hanlder = AssetHandler.Create(part.id, null, null, eAvatar);
                    ReqChangeModel(part.hanlder, type);
                }
                else
                {
                    // With no part id, the main model's own head or body renderer is reused when
                    // it has one. The main prefab is already pooled, so doChangeModelEx runs
                    // directly with no load.
                    uint mainId = eAvatar.Get(EAvatar.Type.Main).id;
                    var render = GetSkinRender(mainId, type);
                    if (render != null)
                    {
						part.hanlder = AssetHandler.Create(mainId, null, null, eAvatar);
                        doChangeModelEx(part.hanlder, type);
                    }
                    else
                    {
                        this.CheckCreateCallBack(eAvatar, type);
                    }
                }
            }
            else
            {
                // Item parts drop their effects and earlier item before equipping; with no id, the
                // part is reported done straight away.
                part.ClearFx();
                if (part.hanlder != null)
                {
                    ItemManager.Instance.ReqDespawn(part.hanlder);
                    part.hanlder = null;
                }
                if (part.id != 0)
                {
                    ItemManager.Instance.Equip(part.id, eAvatar, type);
                }
                else
                {
                    this.CheckCreateCallBack(eAvatar, type);
                }
            }
        }
    }
    /// <summary>
    /// Marks the part, and once IsInit holds, fires the stored callback. Callback and parameter are
    /// cleared after the call, so later part reports, such as re-skins from UpdateAvatar, do not
    /// fire it again.
    /// </summary>
    public void CheckCreateCallBack(EAvatar eAvatar, EAvatar.Type partId)
    {
        eAvatar.SetInit(partId);
        if (eAvatar.IsInit())
        {
            if (eAvatar.createCallBack != null)
            {
                eAvatar.createCallBack(eAvatar.createParam);
                eAvatar.createCallBack = null;
                eAvatar.createParam = null;
            }
        }
    }

    public delegate void SpawnAvatarCallBack(object param);
    public bool ReqSpawn(EAvatar eAvatar, SpawnAvatarCallBack call = null, object param = null)
    {
        // An avatar without a main model id is rejected before any state is touched, and false is
        // returned.
        if (eAvatar == null || eAvatar.Main.id == 0)
        {
            LUtil.LogWarning("UIActor ReqSpawn avatar is Null");
            return false;
        }

        // The callback is stored before any spawn starts, so it is in place whenever the parts
        // report.
        eAvatar.createCallBack = call;
        eAvatar.createParam = param;

        EAvatar.Part part = eAvatar.Get(EAvatar.Type.Main);
        eAvatar.id = part.id;
        ECsvActorModel csv = LSingleton<MCsv>.Instance.Get<ECsvActorModel>(eAvatar.id);
        // Kind and offset come from the main model's ECsvActorModel row, and the mount animator
        // setup reads them later.
        eAvatar.kind = csv.kind;
        eAvatar.offset = csv.offset;
        part.hanlder = AssetHandler.Create(part.id, null, OnMainModelCallBack, eAvatar);
        ReqSpawn(part.hanlder);
        return true;
    }

    /// <summary>
    /// Needs a live pool. The instance is moved to (-100, -100, -100) and put on layer 0, and its
    /// renderers are re-enabled. Only item-backed parts are despawned through ItemManager. Skinned
    /// parts had no separate instance, because DoChangeModel bound them to transforms of the main
    /// model.
    /// </summary>
    public void ReqDespawn(EAvatar eAvatar)
    {
        if (eAvatar == null)
        {
            LUtil.LogWarning("UIActor Despawn eAvatar is Null");
            return;
        }
        if (!CheckPool())
        {
            LUtil.LogWarning("UIActor Pool is Null");
            return;
        }

        eAvatar.ClearExSkillFx();
        eAvatar.ClearBornFx();
        if (eAvatar.xform != null)
        {
            eAvatar.xform.position = UnityEngine.Vector3.one * -100;
            LUtil.SetLayer(eAvatar.xform, 0);
            // Renderers are re-enabled so that the next user of this pooled instance does not
            // inherit hidden renderers.
            foreach (var render in eAvatar.renders)
            {
                render.enabled = true;
            }
            eAvatar.obj = null;
            eAvatar.xform = null;
        }
        if (eAvatar.Main.hanlder != null)
        {
            ReqDespawn(eAvatar.Main.hanlder);
            eAvatar.Main.hanlder = null;
        }
        for (uint m = 1; m < 7; ++m)
        {
            EAvatar.Type type = (EAvatar.Type)m;
            EAvatar.Part part = eAvatar.Get(type);
            part.ClearFx();
            if (!eAvatar.IsSkinned(type))
            {
                if (part.hanlder != null)
                {
                    ItemManager.Instance.ReqDespawn(part.hanlder);
                    part.hanlder = null;
                }
            }
        }
    }

    public delegate void ActorCallBack(EActor eActor, object param);
    /// <summary>
    /// Countdown state shared by the mount and avatar spawns of one actor: 2 when a mount model is
    /// set, otherwise 1.
    /// </summary>
    public class ActorInfo
    {
        public EActor m_eActor;
        public ActorCallBack m_callBack;
        public object m_callParam;

        public int needSpawnNum = 0;

        public ActorInfo(EActor eActor, ActorCallBack callBack, object callParam)
        {
            m_eActor = eActor;
            m_callBack = callBack;
            m_callParam = callParam;
            if (eActor.mount.Main.id != 0)
            {
                needSpawnNum = 2;
            }
            else
            {
                needSpawnNum = 1;
            }
        }
    }
    /// <summary>
    /// Despawns any earlier model first, so a respawn starts from clean state. The same ActorInfo
    /// goes to both spawns, so the countdown completes only after both. Only the avatar spawn's
    /// result is returned; if it fails, the countdown never reaches zero and the caller's callback
    /// never runs.
    /// </summary>
    public bool ReqSpawn(EActor eActor, ActorCallBack call = null, object param = null)
    {
        if (eActor == null)
        {
            LUtil.LogWarning("UIActor ReqSpawn eActor is Null");
            return false;
        }
        //释放模型
        this.ReqDespawn(eActor);
        eActor.isInit = false;
        ActorInfo info = new ActorInfo(eActor, call, param);
        if (eActor.mount.Main.id != 0)
        {
            ReqSpawn(eActor.mount, OnEActorSpawnAvatarCallBack, info);
        }
        return ReqSpawn(eActor.avatar, OnEActorSpawnAvatarCallBack, info);
    }
    /// <summary>
    /// Example with a mount: the first completion takes the count from 2 to 1, logs and returns;
    /// the second takes it to 0, and only then are animators wired, the object renamed, born
    /// effects created and the caller notified.
    /// </summary>
    private void OnEActorSpawnAvatarCallBack(object param)
    {
        ActorInfo info = param as ActorInfo;
        info.needSpawnNum--;
        if (info.needSpawnNum != 0)
        {
            Debug.Log(info.m_eActor.id + " OnEActorSpawnAvatarCallBack:" + info.needSpawnNum);
            return;
        }

        EActor eActor = info.m_eActor;
        if (eActor.ctrl != null)
        {
            eActor.ctrl.SetPendentAnimator(eActor.avatar.Pendant.xform);
            eActor.ctrl.SetMountAnimator(eActor.mount.xform, eActor.mount.kind, eActor.mount.offset);
        }

        if (eActor.obj != null)
        {
            eActor.obj.name = eActor.id.ToString();
        }

        CreateBornFx(eActor);

        if (info.m_callBack != null)
        {
            info.m_callBack(eActor, info.m_callParam);
            // The shader fix runs only when a callback was supplied.
            LUtil.FixShader(eActor.xform);
        }
    }
    /// <summary>
    /// Re-skins the avatar in place. The mount is always despawned and detached from the
    /// controller, and it is spawned again only when a mount id is set; OnUpdateAvatarCallBack then
    /// reattaches it.
    /// </summary>
    public void UpdateAvatar(EActor eActor)
    {
        if (eActor == null)
        {
            return;
        }
        this.UpdateAvatar(eActor.avatar);
        ReqDespawn(eActor.mount);
        if (eActor.ctrl != null)
        {
            eActor.ctrl.SetMountAnimator(null, 0, UnityEngine.Vector3.zero);
            eActor.ctrl.PlayIdle();
        }

        if (eActor.mount.Main.id != 0)
        {
            ReqSpawn(eActor.mount, OnUpdateAvatarCallBack, eActor);
        }
    }
    private void OnUpdateAvatarCallBack(object param)
    {
        EActor eActor = param as EActor;
        if (eActor != null && eActor.ctrl != null)
        {
            eActor.ctrl.SetMountAnimator(eActor.mount.xform, eActor.mount.kind, eActor.mount.offset);
            eActor.ctrl.PlayIdle();
        }
    }
    public void ReqDespawn(EActor eActor)
    {
        if (eActor == null)
        {
            LUtil.LogWarning("UIActor Despawn eActor is Null");
            return;
        }

        eActor.isInit = false;

        // Highlight and skill are stopped before the script sweep, because the controller is one
        // of the MonoBehaviours destroyed below.
        if (eActor.ctrl != null)
        {
            eActor.ctrl.StopHighLight();
            eActor.ctrl.CancelSkill();
        }

        if (eActor.xform != null)
        {
            //删掉所有脚本
            var list = eActor.xform.GetComponentsInChildren<MonoBehaviour>(true);
            // The true argument includes inactive children. The sweep also removes components
            // added by the create callbacks, such as UActorCtrl, UIHPBar and UIRoleCamera, so a
            // pooled instance comes back without them.
            foreach (var temp in list)
            {
                UnityEngine.Object.Destroy(temp);
            }
        }
        eActor.eBuff.Clear();

        if (eActor.shadow != null)
        {
            // The shadow is parented under the actor's transform, so it is destroyed at once
            // rather than at the end of the frame, before the instance goes back to the pool.
            UnityEngine.Object.DestroyImmediate(eActor.shadow);
            eActor.shadow = null;
        }
        ReqDespawn(eActor.avatar);
        ReqDespawn(eActor.mount);
    }

    /// <summary>
    /// Issues a spawn and then an immediate despawn of the same actor, which requests its assets
    /// without keeping it in the scene.
    /// </summary>
    public void ReqPreLoad(EActor eActor)
    {
        ReqSpawn(eActor);
        ReqDespawn(eActor);
    }
    #endregion
    /// <summary>
    /// Clears the previous born effects, then builds one effect array per entry of the actor's
    /// bornFx column, at the same index.
    /// </summary>
    public void CreateBornFx(EActor eActor)
    {
        EAvatar eAvatar = eActor.avatar;
        eAvatar.ClearBornFx();
        ECsvActor csv = LSingleton<MCsv>.Instance.Get<ECsvActor>(eActor.actorId);
        if (csv.bornFx != null)
        {
            eAvatar.bornFx = new AssetHandler[csv.bornFx.Length][];
            for (uint ii = 0; ii < csv.bornFx.Length; ++ii)
            {
                eAvatar.bornFx[ii] = FxManager.Instance.ReqSpawnArray(csv.bornFx[ii], eAvatar);
            }
        }
    }

    public void CreateRole()
    {
        // The flag stays false until RoleCallBack has finished setting up the role.
        LSingleton<MRole>.Instance.IsRoleLoaded = false;
        EActor eActor = LSingleton<MRole>.Instance.eRole;

        eActor.desPos = Vector3.zero;
        // Scale is set before the spawn because OnMainModelCallBack applies eAvatar.scale to the
        // new instance: 1.5 in World scenes, 1.0 elsewhere.
        if (LSingleton<MScene>.Instance.SceneType != ESceneType.World)
            eActor.avatar.scale = 1.0f;
        else
        {
            eActor.avatar.scale = 1.5f;
        }

        ReqSpawn(eActor, RoleCallBack);
    }
    public void RoleCallBack(EActor eActor, object param)
    {
        EActor eRoleActor = eActor;
        LSingleton<MScene>.Instance.Add(eRoleActor);
        // The role is unparented and turned 180 degrees about Y. AI is disabled, and the role gets
        // a controller and input component.
        eActor.xform.parent = null;
        eActor.xform.Rotate(new Vector3(0f, 180f, 0f));
        eRoleActor.aiEnable = false;
        eActor.ctrl = eActor.obj.AddComponent<UActorCtrl>();
        LSingleton<MRole>.Instance.input = eActor.obj.AddComponent<UIRoleInput>();
        eActor.ctrl.Init(eActor, LSingleton<MScene>.Instance.IsBattleField);

        if (eActor.shadow == null || eActor.shadow.transform == null)
        {
            // The shadow lies flat through a 270-degree X rotation. Editing sharedMaterial changes
            // the material asset itself, so every shadow using it takes this color, including
            // those made in GeneralCreateCallBack.
            eActor.shadow = UnityEngine.Object.Instantiate(Resources.Load("Shadow/OtherShadow")) as GameObject;
            if (eActor.shadow != null)
            {
                eActor.shadow.transform.parent = eActor.xform;
                eActor.shadow.transform.localPosition = new Vector3(0, 0, 0);
                eActor.shadow.transform.localRotation = Quaternion.Euler(270, 0, 0);
                eActor.shadow.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
                var renderer = eActor.shadow.GetComponent<MeshRenderer>();
                renderer.sharedMaterial.SetColor("_Color", new Color(0f, 0f, 0f, 0.7f)); //修改阴影透明度
            }
        }

        if (LSingleton<MScene>.Instance.SceneType != ESceneType.World)
        {
            if (eActor.shadow != null && eActor.shadow.transform != null)
            {
                Projector projector = eActor.shadow.GetComponent<Projector>();
                // Outside World scenes the projector angle is 60; in World scenes it is 40.
                if (projector != null) projector.fieldOfView = 60; //默认60
            }

            if (LSingleton<MScene>.Instance.SceneType == ESceneType.PVE || LSingleton<MScene>.Instance.SceneType == ESceneType.Story)
            {
                // In PVE and Story scenes, a scene object named "Light_Role" is reparented under
                // the role, 2.5 units above it and aimed at it, so it follows the role.
                GameObject lightRoot = GameObject.Find("Light_Role");
                if (lightRoot != null)
                {
                    float offsetY = 2.5f;
                    lightRoot.transform.parent = eActor.xform;
                    lightRoot.transform.position = new Vector3(eActor.xform.position.x, eActor.xform.position.y + offsetY, eActor.xform.position.z);
                    lightRoot.transform.LookAt(eActor.xform.position);
                }
            }
        }
        else
        {

            if (eActor.shadow != null)
            {
                Projector projector = eActor.shadow.GetComponent<Projector>();
                if (projector != null) projector.fieldOfView = 40;
                // Only in World scenes is the shadow moved onto the actor's layer; elsewhere it
                // keeps the prefab's layer.
                LUtil.SetLayer(eActor.shadow.transform, eActor.obj.layer);
            }
        }

        // SetActive relies on this camera; until it is added, SetActive changes nothing.
        LSingleton<MRole>.Instance.camera = eActor.obj.AddComponent<UIRoleCamera>();
        LSingleton<MRole>.Instance.camera.Init();
        LSingleton<MScene>.Instance.isEnter = true;
        if (LSingleton<MScene>.Instance.SceneType != ESceneType.World)
        {
            eActor.hpBar = eActor.obj.AddComponent<UIHPBar>();
        }
        LSingleton<MRole>.Instance.IsRoleLoaded = true;
        AddFighterSize(eActor);
    }

    /// <summary>
    /// Actors in the role's camp count as attackers and all others as defenders, with players or
    /// roles kept apart from heroes. Each counter is raised before it is assigned, so EnterIndex
    /// starts at 1; other actor types keep their EnterIndex.
    /// </summary>
    private void AddFighterSize(EActor eActor)
    {
        if (eActor.camp == LSingleton<MRole>.Instance.eRole.camp)
        {
            if (eActor.type == ActorType.Player || eActor.type == ActorType.Role)
            {
                LSingleton<MScene>.Instance.AttackerPlayerSize++;
                eActor.EnterIndex = LSingleton<MScene>.Instance.AttackerPlayerSize;
            }
            else if (eActor.type == ActorType.Hero)
            {
                LSingleton<MScene>.Instance.AttackerPartnerSize++;
                eActor.EnterIndex = LSingleton<MScene>.Instance.AttackerPartnerSize;
            }
        }
        else
        {
            if (eActor.type == ActorType.Player || eActor.type == ActorType.Role)
            {
                LSingleton<MScene>.Instance.defenderPlayerSize++;
                eActor.EnterIndex = LSingleton<MScene>.Instance.defenderPlayerSize;
            }
            else if (eActor.type == ActorType.Hero)
            {
                LSingleton<MScene>.Instance.defenderPartnerSize++;
                eActor.EnterIndex = LSingleton<MScene>.Instance.defenderPartnerSize;
            }
        }

        if (LSingleton<MScene>.Instance.SceneType == ESceneType.GuildWar)
        {
            Vector3[] bornlist = LSingleton<MScene>.Instance.CurScene.born;
            uint index = eActor.EnterIndex;
            // Example: the second enemy player has defenderPlayerSize 2, so it takes born slot 2 +
            // 4 = 6.
            if (eActor.camp != LSingleton<MRole>.Instance.eRole.camp)
                index += 4;
            eActor.aiBorn = bornlist[index];
            // A hero shares the slot of the player with the same number, shifted 2 units along x:
            // -2 for the role's camp and +2 for the other.
            if (eActor.type == ActorType.Hero)
            {
                if (eActor.camp == LSingleton<MRole>.Instance.eRole.camp)
                    eActor.aiBorn += new Vector3(-2f, 0f, 0f);
                else
                    eActor.aiBorn += new Vector3(+2f, 0f, 0f);
            }
            LSingleton<CGuildWar>.Instance.OnFighterEnter(eActor);
        }
    }
    /// <summary>普通创建Actor,可以创建其他人,可以是怪物</summary> 
    public void GeneralSpawn(EActor eActor, ActorCallBack call = null, object param = null)
    {
        // Only the callback and parameter of this ActorInfo are read later; its countdown is not
        // used on this path.
        ActorInfo info = new ActorInfo(eActor, call, param);
        ReqSpawn(eActor, GeneralCreateCallBack, info);
    }


    /// <summary>普通创建Actor,可以创建其他人,可以是怪物</summary> 
    public void GeneralCreateCallBack(EActor eActor, object param)
    {
        // Without an object, the actor gets no controller and the caller's callback is not run.
        if (eActor.obj == null)
        {
            LUtil.LogWarning("Actor without an object attached");
            return;
        }
        ActorInfo info = param as ActorInfo;

        eActor.ctrl = eActor.obj.AddComponent<UActorCtrl>();
        eActor.ctrl.Init(eActor, LSingleton<MScene>.Instance.IsBattleField);
        eActor.hpBar = eActor.obj.AddComponent<UIHPBar>();
        ECsvActor csv = LSingleton<MCsv>.Instance.Get<ECsvActor>(eActor.actorId);
        // Born buffs from the actor's CSV row are applied with the actor as both source and
        // target.
        if (csv.bornBuff != null)
        {
            for (int ii = 0; ii < csv.bornBuff.Length; ++ii)
            {
                LSingleton<CBuff>.Instance.Add(csv.bornBuff[ii], eActor, eActor, null, 0);
            }
        }
        if (eActor.shadow == null)
        {
            eActor.shadow = UnityEngine.Object.Instantiate(Resources.Load("Shadow/OtherShadow")) as GameObject;
            if (eActor.shadow != null)
            {
                LUtil.SetLayer(eActor.shadow.transform, eActor.obj.layer);
                eActor.shadow.transform.parent = eActor.xform;
                eActor.shadow.transform.localPosition = new Vector3(0, 0, 0);
                eActor.shadow.transform.localRotation = Quaternion.Euler(270, 0, 0);
                // The shadow for a general actor is scaled 2.0, larger than the role's 1.5, and it
                // is put on the actor's layer before it is parented.
                eActor.shadow.transform.localScale = new Vector3(2.0f, 2.0f, 1f);
                MeshRenderer renderer = eActor.shadow.GetComponent<MeshRenderer>();
                renderer.sharedMaterial.SetColor("_Color", new Color(0f, 0f, 0f, 0.7f));
            }
        }
        // Outside battle, players also initialise their partner; players and heroes are registered
        // as show actors.
        if (!LSingleton<MScene>.Instance.IsBattleField)
        {
            if (eActor.type == ActorType.Player)
            {
                LSingleton<CScene>.Instance.InitPartner(eActor);
                LSingleton<MScene>.Instance.SetShowActor(eActor);
            }
            else if (eActor.type == ActorType.Hero)
            {
                LSingleton<MScene>.Instance.SetShowActor(eActor);
            }
        }
        else
        {
            // In battle, emission is turned on while the dark-scene UI is shown, and the actor
            // gets a fighter index.
            if (LSingleton<UIDarkScene>.Instance.IsShow)
            {
                eActor.avatar.SetEmission(true, LSingleton<UIDarkScene>.Instance.ExtraEmission(csv.id));
            }
            AddFighterSize(eActor);

        }
        if (info.m_callBack != null)
        {
            info.m_callBack(eActor, info.m_callParam);
        }
    }
    public void UISpawn(EActor eActor, Transform root, Vector2? pos = null, Vector3? dir = null)
    {
        // The type guard makes the UI scale apply once. Example: scale 1.0 with uiScale 0.5
        // becomes 0.5 on the first call and stays 0.5 on the next.
        if (eActor.type != ActorType.UI)
        {
            eActor.type = ActorType.UI;
            eActor.avatar.scale *= eActor.avatar.uiScale;
        }
        // A given 2D position keeps z at -156; with no position, (-3, -135, -156) is used, and
        // with no direction, the rotation is (0, 180, 0).
        Vector3 tPos = pos.HasValue ? new Vector3(pos.Value.x, pos.Value.y, -156f) : new Vector3(-3f, -135f, -156);
        Vector3 tDir = dir.HasValue ? dir.Value : new Vector3(0f, 180f);
        UIInfo info = new UIInfo(root, tPos, tDir);
        ReqSpawn(eActor, UICreateCallBack, info);
    }

    /// <summary>
    /// Carries the UI parent and local placement from UISpawn to UICreateCallBack.
    /// </summary>
    public class UIInfo
    {
        public Transform root;
        public Vector3 pos;
        public Vector3 dir;

        public UIInfo(Transform root, Vector3 pos, Vector3 dir)
        {
            this.root = root;
            this.pos = pos;
            this.dir = dir;
        }
    }
    public void UICreateCallBack(EActor eActor, object param)
    {
        UIInfo info = (UIInfo)param;
        // If the UI root is gone or the spawn gave no transform, the actor is despawned instead of
        // placed.
        if (info.root == null || eActor.xform == null)
        {
            this.ReqDespawn(eActor);
            return;
        }
        eActor.xform.parent = info.root;
        // The collider is turned off and the whole hierarchy is moved to layer 31. The position
        // and rotation are local to the UI root.
        eActor.obj.collider.enabled = false;
        LUtil.SetLayer(eActor.xform, 31);
        eActor.xform.localPosition = info.pos;
        eActor.xform.localRotation = Quaternion.Euler(info.dir);
        UMecAnimCtrl aCtrl = eActor.obj.AddComponent<UMecAnimCtrl>();
        aCtrl.Init();
        aCtrl.PlayIdle(UIdle.Idle, 0f);
    }


}
