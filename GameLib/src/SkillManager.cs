/*
 * Pools one kind of invisible trigger object used for skill damage, identified by Damage_ID.
 * InitPool builds the template with a rigidbody and box and sphere trigger colliders, and Spawn
 * creates the pool if needed. OnSpawned attaches a UISkillTrigger to each instance and records it
 * by instance ID, and Spawn uses that record to configure the trigger. Despawn goes through the
 * pool when one exists and destroys the object otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillManager : LSingleton<SkillManager>
{
    const uint Damage_ID = 1;
    PoolSpawner pool;

    Dictionary<int, UISkillTrigger> triggers = new Dictionary<int, UISkillTrigger>();

    public void InitPool()
    {
        pool = PoolManager.Create(PoolType.Skill, null);
        
        GameObject tmp;
        tmp = new GameObject("Damage_");
        var ri = tmp.AddComponent<Rigidbody>();
        ri.mass = 1f;
        ri.useGravity = false;
        tmp.layer = 22;
        var bc = tmp.AddComponent<BoxCollider>();
        var sc = tmp.AddComponent<SphereCollider>();
        bc.isTrigger = true;
        sc.isTrigger = true;
        IPoolPrefab poolprefab = pool.CreatePoolPrefab(Damage_ID, tmp.transform);
        // Twenty instances are created up front.
        poolprefab.PreloadAmount = 20;
        poolprefab.CullDespawned = false;
        poolprefab.OnSpawned = OnSpawned;
        poolprefab.OnDespawned = OnDespawned;
        pool.AddPoolPrefab(poolprefab);
    }

    public void OnSpawned(int instanceID, int times, uint uid, Transform inst)
    {
        // Only the first spawn of an instance adds the component, so reused instances keep the
        // same UISkillTrigger.
        if (times == 0)
        {
            var s = inst.gameObject.AddComponent<UISkillTrigger>();
            s.Init();
            triggers[instanceID] = s;
        }
    }

    public void OnDespawned(int instanceID, int times, uint uid, Transform inst)
    {
        if (times == 0)
        {
            triggers.Remove(instanceID);
        }
    }

    public void Spawn(Vector3 pos, Quaternion rot, ECsvSkillStage skillStage, EActor owner, Vector3 dest, int num = -1)
    {
        if (pool == null)
        {
            InitPool();
        }

        Transform prefab = pool.Spawn(Damage_ID, pos, rot);
        if (prefab != null)
        {
            int instanceID = prefab.GetInstanceID();
            // The dictionary indexer throws if OnSpawned did not register this instance.
            UISkillTrigger sk = triggers[instanceID];
            sk.SetInfo(skillStage, owner, dest, num);
            // Only stages with atkAnim above 0 register the trigger with the owner's controller,
            // keyed by the stage fid and the instance ID.
            if (skillStage.atkAnim > 0)
            {
                owner.ctrl.AddTrigger(skillStage.fid, instanceID, sk);
            }
        }
        else
        {
            LUtil.LogError("SkillManager Spawn Fail!!!!!");
        }
    }
    
    public void Despawn(Transform xform)
    {
        if(pool!=null)
        {
            pool.Despawn(xform);
        }
        else
        {
            if(xform!=null)
            {
                GameObject.Destroy(xform.gameObject);
            }
        }
    }
    public void Despawn(Transform xform, float delay)
    {
        if (pool != null)
        {
            pool.DespawnAfterSeconds(xform, delay);
        }
        else
        {
            if (xform != null)
            {
                GameObject.Destroy(xform.gameObject);
            }
        }
    }

    public void DespawnAll()
    {
        // Ends every tracked trigger through Over(true); the pool itself is not called here.
        foreach(var item in triggers.Values)
        {
            item.Over(true);
        }
    }

    public void Clear(PoolSpawner.ClearCache cr)
    {
        if (pool == null)
        {
            return;
        }

        // The trigger map is emptied before the pool is cleared, and nothing happens when no pool
        // was created.
        triggers.Clear();
        pool.Clear(cr);
    }
}
