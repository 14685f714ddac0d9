using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The object pools the asset managers own, one per kind.
/// </summary>
public enum PoolType
{
	Actor,
	Fx,
	Item,
	Skill,
	Bar,
}

/// <summary>
/// Called when a pooled instance is spawned or despawned. times is how often the instance was
/// spawned before (0 on its first spawn); on despawn it is 0 only when the instance is destroyed.
/// </summary>
public delegate void PoolPrefabEvent(int instanceID, int times, uint uid, Transform inst);

/// <summary>
/// Makes a new instance for a pool that has no template object.
/// </summary>
public delegate Transform PoolCreateFunc(Transform parent, Vector3 pos, Quaternion rot);

/// <summary>
/// One kind of pooled object inside a PoolSpawner, registered with AddPoolPrefab.
/// </summary>
public interface IPoolPrefab
{
	uint ID { get; }
	int PreloadAmount { get; set; }
	bool CullDespawned { get; set; }
	PoolPrefabEvent OnSpawned { get; set; }
	PoolPrefabEvent OnDespawned { get; set; }
}

/// <summary>
/// Creates the pools and keeps them by kind.
/// </summary>
public static class PoolManager
{
	private static Dictionary<PoolType, PoolSpawner> pools_ = new Dictionary<PoolType, PoolSpawner>();

	/// <summary>
	/// A new pool of this kind, as a child of parent when one is given. An owner asks only when it
	/// has none, so a pool of this kind still alive is a former owner's (the managers made again on
	/// a relogin) and is cleared with its templates, whose spawn events go to that owner.
	/// </summary>
	public static PoolSpawner Create(PoolType type, GameObject parent = null)
	{
		PoolSpawner pool;
		if (pools_.TryGetValue(type, out pool) && pool != null && pool.Root != null)
		{
			pool.Clear(PoolSpawner.ClearCache.Yes);
		}
		GameObject go = new GameObject("Pool_" + type);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		else
		{
			Object.DontDestroyOnLoad(go);
		}
		pool = go.AddComponent<PoolSpawner>();
		pool.m_PoolType = type;
		pools_[type] = pool;
		return pool;
	}

	/// <summary>
	/// Logs the pools that still hold spawned instances when the scene changes.
	/// </summary>
	public static void CheckUnClearPoolsOnSceneSwitch()
	{
		foreach (KeyValuePair<PoolType, PoolSpawner> pair in pools_)
		{
			if (pair.Value != null && pair.Value.SpawnedCount > 0)
			{
				LUtil.Log("Pool " + pair.Key + " still has " + pair.Value.SpawnedCount + " spawned on scene switch");
			}
		}
	}
}

/// <summary>
/// A pool of instances per id: Spawn reuses a despawned instance or makes a new one from the
/// registered template (or creator), Despawn hides it under the pool again.
/// </summary>
public class PoolSpawner : MonoBehaviour
{
	public enum ClearCache
	{
		Yes,
		No,
	}

	private class PoolPrefab : IPoolPrefab
	{
		public uint ID { get; set; }
		public int PreloadAmount { get; set; }
		public bool CullDespawned { get; set; }
		public PoolPrefabEvent OnSpawned { get; set; }
		public PoolPrefabEvent OnDespawned { get; set; }
		public Transform Template;
		public PoolCreateFunc Creator;
		public string Name;
		public Stack<Transform> Free = new Stack<Transform>();
	}

	private class Instance
	{
		public PoolPrefab Owner;
		public Transform Xform;
		public int Times;
		public bool Spawned;
	}

	public PoolType m_PoolType;
	public bool MatchLayer = false;

	private Dictionary<uint, PoolPrefab> prefabs_ = new Dictionary<uint, PoolPrefab>();
	private Dictionary<int, Instance> instances_ = new Dictionary<int, Instance>();

	public Transform Root
	{
		get { return this == null ? null : transform; }
	}

	public Transform Group
	{
		get { return transform; }
	}

	public int SpawnedCount
	{
		get
		{
			int n = 0;
			foreach (Instance inst in instances_.Values)
			{
				if (inst.Spawned) n++;
			}
			return n;
		}
	}

	public bool ContainsKey(uint id)
	{
		return prefabs_.ContainsKey(id);
	}

	/// <summary>
	/// A pool entry using prefab as its template; the template is parked inactive under the pool.
	/// </summary>
	public IPoolPrefab CreatePoolPrefab(uint id, Transform prefab)
	{
		PoolPrefab p = new PoolPrefab();
		p.ID = id;
		p.CullDespawned = true;
		p.Template = prefab;
		p.Name = prefab != null ? prefab.name : id.ToString();
		if (prefab != null)
		{
			prefab.parent = transform;
			prefab.gameObject.SetActive(false);
		}
		return p;
	}

	/// <summary>
	/// A pool entry whose instances are made by creator.
	/// </summary>
	public IPoolPrefab CreateCommonPool(uint id, PoolCreateFunc creator, string name)
	{
		PoolPrefab p = new PoolPrefab();
		p.ID = id;
		p.CullDespawned = true;
		p.Creator = creator;
		p.Name = name;
		return p;
	}

	/// <summary>
	/// Registers the entry and makes its preload instances.
	/// </summary>
	public void AddPoolPrefab(IPoolPrefab prefab)
	{
		PoolPrefab p = prefab as PoolPrefab;
		if (p == null)
		{
			return;
		}
		prefabs_[p.ID] = p;
		for (int i = 0; i < p.PreloadAmount; i++)
		{
			Transform xform = makeInstance(p, transform.position, Quaternion.identity);
			if (xform != null)
			{
				xform.gameObject.SetActive(false);
				p.Free.Push(xform);
			}
		}
	}

	/// <summary>
	/// The template object of an id, or null.
	/// </summary>
	public Transform Prefab(uint id)
	{
		PoolPrefab p;
		if (prefabs_.TryGetValue(id, out p))
		{
			return p.Template;
		}
		return null;
	}

	public Transform Spawn(uint id)
	{
		return Spawn(id, transform.position, Quaternion.identity);
	}

	public Transform Spawn(uint id, Vector3 pos, Quaternion rot)
	{
		PoolPrefab p;
		if (!prefabs_.TryGetValue(id, out p))
		{
			LUtil.LogError("Pool " + m_PoolType + " has no prefab " + id);
			return null;
		}
		Transform xform = null;
		while (p.Free.Count > 0 && xform == null)
		{
			xform = p.Free.Pop();
		}
		if (xform == null)
		{
			xform = makeInstance(p, pos, rot);
			if (xform == null)
			{
				return null;
			}
		}
		xform.position = pos;
		xform.rotation = rot;
		xform.gameObject.SetActive(true);

		Instance inst = instances_[xform.GetInstanceID()];
		inst.Spawned = true;
		int times = inst.Times;
		inst.Times++;
		if (p.OnSpawned != null)
		{
			p.OnSpawned(xform.GetInstanceID(), times, p.ID, xform);
		}
		return xform;
	}

	public void Despawn(Transform xform)
	{
		if (xform != null)
		{
			Despawn(xform.GetInstanceID());
		}
	}

	public void Despawn(int instanceID)
	{
		Instance inst;
		if (!instances_.TryGetValue(instanceID, out inst) || !inst.Spawned)
		{
			return;
		}
		inst.Spawned = false;
		if (inst.Xform == null)
		{
			instances_.Remove(instanceID);
			return;
		}
		inst.Xform.gameObject.SetActive(false);
		inst.Xform.parent = transform;
		inst.Owner.Free.Push(inst.Xform);
		if (inst.Owner.OnDespawned != null)
		{
			inst.Owner.OnDespawned(instanceID, inst.Times, inst.Owner.ID, inst.Xform);
		}
	}

	public void DespawnAfterSeconds(Transform xform, float seconds)
	{
		if (xform != null)
		{
			DespawnAfterSeconds(xform.GetInstanceID(), seconds);
		}
	}

	public void DespawnAfterSeconds(int instanceID, float seconds)
	{
		StartCoroutine(despawnLater(instanceID, seconds));
	}

	private IEnumerator despawnLater(int instanceID, float seconds)
	{
		yield return new WaitForSeconds(seconds);
		Despawn(instanceID);
	}

	/// <summary>
	/// No: every spawned instance goes back to the pool, templates stay. Yes: every instance and
	/// template is destroyed, and the pool with them, so its owner finds it null and makes it again.
	/// </summary>
	public void Clear(ClearCache cr)
	{
		StopAllCoroutines();
		List<int> ids = new List<int>(instances_.Keys);
		foreach (int id in ids)
		{
			Despawn(id);
		}
		if (cr == ClearCache.No)
		{
			return;
		}
		foreach (KeyValuePair<int, Instance> pair in instances_)
		{
			if (pair.Value.Owner.OnDespawned != null)
			{
				pair.Value.Owner.OnDespawned(pair.Key, 0, pair.Value.Owner.ID, pair.Value.Xform);
			}
			if (pair.Value.Xform != null)
			{
				Destroy(pair.Value.Xform.gameObject);
			}
		}
		instances_.Clear();
		foreach (PoolPrefab p in prefabs_.Values)
		{
			if (p.Template != null)
			{
				Destroy(p.Template.gameObject);
			}
		}
		prefabs_.Clear();
		Destroy(gameObject);
	}

	private Transform makeInstance(PoolPrefab p, Vector3 pos, Quaternion rot)
	{
		Transform xform = null;
		if (p.Creator != null)
		{
			xform = p.Creator(transform, pos, rot);
		}
		else if (p.Template != null)
		{
			GameObject go = (GameObject)Object.Instantiate(p.Template.gameObject, pos, rot);
			go.name = p.Name;
			xform = go.transform;
			xform.parent = transform;
		}
		if (xform == null)
		{
			return null;
		}
		Instance inst = new Instance();
		inst.Owner = p;
		inst.Xform = xform;
		instances_[xform.GetInstanceID()] = inst;
		return xform;
	}
}
