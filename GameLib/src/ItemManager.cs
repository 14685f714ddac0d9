/*
 * Spawns pooled item models, such as equipment pieces, loading each item's asset the first time it
 * is needed. Spawn requests are queued in m_LoadingList under the asset path until PrefabCallback
 * builds one pool prefab per item-table fid and spawns every waiting handler. Equip picks the bind
 * point, position and direction for a slot, despawns the slot's current handler and requests a new
 * spawn. The spawn's completion runs EquipItemCallBack, which resets the item's scale, feeds its
 * renderer to the avatar, notifies ActorManager and spawns level and advance effects. Material
 * loads reuse the same waiting list, keyed by the material path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemManager : AssetManager<ItemManager>
{
    /// <summary>
    /// Returns true when the pool already holds a prefab for the item's fid, so spawning can go
    /// ahead; otherwise it queues the handler and returns false.
    /// </summary>
    protected override bool CheckPrefab(AssetHandler hanlder)
    {
        // The pool is keyed by the row's fid rather than the item ID, so items whose rows share a
        // fid share one pooled prefab.
        ECsvItemModel csv = MCsv.Instance.Get<ECsvItemModel>((uint)hanlder.ID);
        if (!pool.ContainsKey(csv.fid))
        {
            string path = csv.asset;
            if (!m_LoadingList.ContainsKey(path))
            {
                m_LoadingList[path] = new List<AssetHandler>();
            }
            m_LoadingList[path].Add(hanlder);

            // A count of 1 means this handler is the first one waiting on the path, so only it
            // starts the load; later requests just join the list and are served by the same
            // callback.
            if (m_LoadingList[path].Count == 1)
            {
                Main.AssetLoader.LoadItem(new string[] { path }, PrefabCallback);
                OpenTimeOutCheck(path);

                Main.AssetLoader.LoadItem(new string[] { path }, PrefabCallback);
                OpenTimeOutCheck(path);
            }

            return false;
        }
        return true;
    }

    /// <summary>
    /// For each loaded path that has waiting handlers, it creates the pool prefab if needed, spawns
    /// every waiting handler in queue order, then forgets the path.
    /// </summary>
    protected override void PrefabCallback(Dictionary<string, UnityEngine.Object> objs)
    {
        foreach (var tmp in objs)
        {
            List<AssetHandler> infos;
            if (m_LoadingList.TryGetValue(tmp.Key, out infos))
            {
                foreach (var info in infos)
                {
                    ECsvItemModel csv = MCsv.Instance.Get<ECsvItemModel>((uint)info.ID);
                    // This is checked again per handler because an earlier handler in the same
                    // list may already have registered the prefab. For example, with two handlers
                    // for one fid, the first creates the prefab and the second goes straight to
                    // DoSpawn.
                    if (!pool.ContainsKey(csv.fid))
                    {
                        // When PrefabMissing reports true, this handler is skipped and never
                        // spawned.
                        if (PrefabMissing(tmp, info))
                            continue;
                        GameObject obj = (GameObject)GameObject.Instantiate(tmp.Value, Vector3.one * -100f, Quaternion.identity);
                        // Copies the asset's name so the template doesn't keep Unity's "(Clone)"
                        // suffix.
                        obj.name = tmp.Value.name;

                        IPoolPrefab poolprefab = pool.CreatePoolPrefab(csv.fid, obj.transform);
                        poolprefab.OnSpawned = OnPrefabSpawned;
                        poolprefab.OnDespawned = OnPrefabDespawned;
                        pool.AddPoolPrefab(poolprefab);
                    }

                    DoSpawn(info);
                }
                // Removing the entry lets a later request for the same path start a fresh load.
                m_LoadingList.Remove(tmp.Key);
            }
        }
    }

    /// <summary>
    /// Records the instance's current local scale under its instance ID; null transforms are
    /// ignored.
    /// </summary>
    protected override void Add_Xform2Infos(int instanceID, Transform xform)
    {
        if (xform != null)
        {
            AssetInfo info = new AssetInfo(xform.localScale);
            m_Xform2Infos[instanceID] = info;
        }
    }

    /// <summary>
    /// Every spawned item is tagged "Item". Rows with a non-empty material get it applied at once
    /// if the material is already loaded; otherwise the handler waits for MaterialCallback.
    /// </summary>
    protected override void DoDoSpawnEx(AssetHandler hanlder)
    {
        hanlder.Xform.tag = "Item";

        ECsvItemModel csv = MCsv.Instance.Get<ECsvItemModel>((uint)hanlder.ID);
        if (csv.material != "")
        {
            if (CheckMaterial(hanlder))
            {
                DoChangeMaterial(hanlder);
            }
        }
    }

    /// <summary>
    /// Material readiness is tracked per item ID in m_MaterialAssets, while waiting handlers are
    /// grouped by material path, so one load serves all items using that material.
    /// </summary>
    bool CheckMaterial(AssetHandler hanlder)
    {
        if (!m_MaterialAssets.ContainsKey((uint)hanlder.ID))
        {
            ECsvItemModel csv = MCsv.Instance.Get<ECsvItemModel>((uint)hanlder.ID);
            string path = csv.material;
            if (!m_LoadingList.ContainsKey(path))
            {
                m_LoadingList[path] = new List<AssetHandler>();
            }
            m_LoadingList[path].Add(hanlder);

            if (m_LoadingList[path].Count == 1)
            {
                Main.AssetLoader.LoadItem(new string[] { path }, MaterialCallback);
            }

            return false;
        }

        return true;
    }

    public override void InitPool()
    {
        pool = PoolManager.Create(PoolType.Item, null);
    }

    /// <summary>
    /// A null avatar only logs an error.
    /// </summary>
    public void Equip(uint id, EAvatar eAvatar, EAvatar.Type type)
    {
        if (eAvatar == null)
        {
            LUtil.LogError("Equip:" + id + "  EActor is Null");
            return;
        }

        ECsvItemModel csv = MCsv.Instance.Get<ECsvItemModel>(id);

        //名字（没有名字的等于没有换装，比如裤子）
        if(csv == null)
        {
            //如果是那种不需要换的，判断是否已经全部加载完毕
            AssetManager<ActorManager>.Instance.CheckCreateCallBack(eAvatar, type);
            return;
        }

        EAvatar.Part part = eAvatar.Get(type);

        //卸载当前装备
        if (part.hanlder != null)
        {
            // The slot's current item is released before the replacement is requested.
            ReqDespawn(part.hanlder);
        }

        Transform prt = null;
        Vector3 pos;
        Vector3 dir;

        // Selects one of four table entries. For example, a right weapon outside a battlefield
        // uses 0, on a battlefield uses 1, and a left weapon on a battlefield uses 3. The bind,
        // pos and dir arrays must therefore hold enough entries for the index used.
        int posIndex = 0;
        if (LSingleton<MScene>.Instance.IsBattleField)
        {
            posIndex++;
        }
        if (type == EAvatar.Type.LWeapon)//左手武器
        {
            posIndex += 2;
        }

        prt = eAvatar.GetBind(csv.bind[posIndex]);
        pos = csv.pos[posIndex];
        dir = csv.dir[posIndex];

        // EquipItemCallBack later reads the avatar back from CreateParam and the slot type from
        // DestroyParam.
        part.hanlder = AssetHandler.Create(id, pos, dir, prt, EquipItemCallBack, eAvatar, null, type);
        ReqSpawn(part.hanlder);
    }

    public void EquipItemCallBack(AssetHandler hanlder)
    {
        // Failed spawns and handlers without an avatar are ignored silently.
        if (!hanlder.IsSucc()) return;
        EAvatar eAvatar = hanlder.CreateParam as EAvatar;
        if (eAvatar == null) return;
        EAvatar.Type type = (EAvatar.Type)hanlder.DestroyParam;

        EAvatar.Part part = eAvatar.Main;
        if (eAvatar.xform == null)
        {
            ReqDespawn(hanlder);//射线可能检测不到之前该死亡角色！但是，我们依然可能手动生成！！；
            return;
        }

        LUtil.SetLayer(hanlder.Xform, eAvatar.obj.layer);//设置层跟换装后的一样

        //重置角色装备
        hanlder.Xform.localScale = Vector3.one;

        part = eAvatar.Get(type);

        // Inactive children are included, and only the first renderer found is passed to the
        // avatar.
        Renderer[] r = hanlder.Xform.GetComponentsInChildren<Renderer>(true);
        if (r != null && r.Length > 0)
        {
            eAvatar.Update(type, r[0]);
        }
        else
        {
            LUtil.LogError(hanlder.ID + " " + type + " Renderer Null:" + eAvatar.id);
        }

        // This runs for every finished part, even when no renderer was found.
        AssetManager<ActorManager>.Instance.CheckCreateCallBack(eAvatar, type);

        ECsvItemModel csv = MCsv.Instance.Get<ECsvItemModel>((uint)hanlder.ID);
        // Collects effect IDs: the row's bornFx, followed by the entries of the level table for
        // the part's level, each offset by the part's advance value.
        List<uint> fxIDs = new List<uint>(2);

        if (csv.bornFx != null)
        {
            fxIDs.AddRange(csv.bornFx);
        }

        switch (csv.type)
        {
        case EAvatar.Type.RWeapon:
        case EAvatar.Type.LWeapon:
            // Weapons add level effects only for advance 1 to 9. For example, a level entry of 300
            // with advance 2 yields effect 302.
            if (part.advance > 0 && part.advance <= 9)
            {
                if (part.level >= 0 && part.level < csv.level.Length)
                {
                    foreach (var needAdvance in csv.level[part.level])
                    {
                        fxIDs.Add(needAdvance + part.advance);
                    }
                }
            }
            break;

        default:
            // Other slot types add level effects for any advance, including 0. A level outside the
            // table's range adds none.
            if (part.level >= 0 && part.level < csv.level.Length)
            {
                foreach (var needAdvance in csv.level[part.level])
                {
                    fxIDs.Add(needAdvance + part.advance);
                }
            }
            break;
        }

        if (fxIDs.Count == 0)
        {
            return;
        }

        // Each ID is looked up in the effect table, and missing rows are logged and skipped.
        foreach (var fxID in fxIDs)
        {
            ECsvFx fxCsv = MCsv.Instance.Get<ECsvFx>(fxID);
            if (fxCsv == null)
            {
                LUtil.LogError(hanlder.ID + " EquipItemCallBack fx can't find:" + fxID);
                continue;
            }

            Transform prt = part.xform;
            Bind fxBind;

            switch (type)
            {
            case EAvatar.Type.RWeapon:
            {
                fxBind = fxCsv.bind1;

                var fxHanlder = AssetHandler.Create(fxCsv.id, prt, AssetManager<FxManager>.Instance.OnAvatarFxCallBack, eAvatar);
                AssetManager<FxManager>.Instance.ReqSpawn(fxHanlder);
                // Stores the handle under the effect's bind, replacing whatever was stored for
                // that bind.
                part.fxs[fxBind] = new AssetHandler[] { fxHanlder };
                break;
            }

            case EAvatar.Type.LWeapon:
            {
                fxBind = fxCsv.bind2;

                var fxHanlder = AssetHandler.Create(fxCsv.id, prt, AssetManager<FxManager>.Instance.OnAvatarFxCallBack, eAvatar);
                AssetManager<FxManager>.Instance.ReqSpawn(fxHanlder);
                part.fxs[fxBind] = new AssetHandler[] { fxHanlder };
                break;
            }

            case EAvatar.Type.Pendant://对坐骑进行特效优化：挂点也许放置在坐骑模型中
            {
                fxBind = fxCsv.bind1;
                // The avatar's bind points are moved onto the pendant model before its effects are
                // spawned, so those effects attach there.
                UpdatePendantBind(eAvatar, hanlder.Xform);
                part.fxs[fxBind] = AssetManager<FxManager>.Instance.ReqSpawnArray(fxCsv.id, eAvatar);
                break;
            }

            case EAvatar.Type.Mount:
            {
                fxBind = fxCsv.bind1;
                break;
            }

            }
        }
    }

    /// <summary>
    /// Indexes every descendant transform, inactive ones included, by name. When names repeat, the
    /// last match in GetComponentsInChildren order wins.
    /// </summary>
    private void UpdatePendantBind(EAvatar eAvatar, Transform xform)
    {
        Dictionary<string, Transform> dict = new Dictionary<string, Transform>();
        Transform[] binds = xform.GetComponentsInChildren<Transform>(true);
        foreach (var item in binds)
        {
            dict[item.name] = item;
        }

        eAvatar.binds[(uint)Bind.Root] = xform;//根节点有变化
        // Each bind from Upper to R_Wing is looked up by its enum name; binds with no matching
        // child keep their previous transform.
        for (uint i = (uint)Bind.Upper; i <= (uint)Bind.R_Wing; i++)
        {
            string name = ((Bind)i).ToString();

            Transform tmp;
            if (dict.TryGetValue(name, out tmp))
            {
                eAvatar.binds[i] = tmp;
            }
        }
    }

    /// <summary>
    /// Works like UpdatePendantBind but writes to the actor's avatar and leaves the Root bind
    /// unchanged.
    /// </summary>
    private void UpdateMountBind(EActor eActor, Transform xform)
    {
        Dictionary<string, Transform> dict = new Dictionary<string, Transform>();
        Transform[] binds = xform.GetComponentsInChildren<Transform>(true);
        foreach (var item in binds)
        {
            dict[item.name] = item;
        }

        for (uint i = (uint)Bind.Upper; i <= (uint)Bind.R_Wing; i++)
        {
            string name = ((Bind)i).ToString();

            Transform tmp;
            if (dict.TryGetValue(name, out tmp))
            {
                eActor.avatar.binds[i] = tmp;
            }
        }
    }
}
