/*
 * Tracks one asset spawn request: the asset id, an index from a counter shared by every handler,
 * spawn position and direction, an optional parent, and create and destroy callbacks with their
 * parameters and a destroy delay. The four Create overloads fill unset values with zero vectors
 * and null callbacks, then pass everything to the private constructor. After spawning, SetAsset
 * binds the resulting Transform a single time, and SetState moves the handler through eState.
 * SetState accepts only a later state, so the enum order is the lifecycle order.
 */
using UnityEngine;

public class AssetHandler
{
    public delegate void AssetHandlerCallBack(AssetHandler hanlder);
    /// <summary>
    /// Values rise in lifecycle order. SetState accepts only a strictly larger value, so reordering
    /// these members changes which transitions are allowed.
    /// </summary>
    public enum eState
    {
        Init = 0,
        StartSpawn,
        StartLoad,
        Spawned,
        WaitDel,
        TimeOut,
        Del,
    }
    /// <summary>
    /// Shared by all handlers. The constructor pre-increments it, so the first handler gets index 1
    /// and no created handler has index 0.
    /// </summary>
    private static uint AssetIndex = 0;

    public static AssetHandler Create(uint id,
        Transform root = null,
        AssetHandlerCallBack create = null, object cParam = null,
        AssetHandlerCallBack destroy = null, object dParam = null,
        float dDelay = -1.0f
    )
    {
        return new AssetHandler(id, Vector3.zero, Vector3.zero, root, create, cParam, destroy, dParam, dDelay);
    }
    public static AssetHandler Create(uint id, Vector3 pos,
        Transform root = null,
        AssetHandlerCallBack create = null, object cParam = null,
        AssetHandlerCallBack destroy = null, object dParam = null,
        float dDelay = -1.0f
    )
    {
        return new AssetHandler(id, pos, Vector3.zero, root, create, cParam, destroy, dParam, dDelay);
    }
    public static AssetHandler Create(uint id, Vector3 pos, Vector3 dir,
        Transform root = null,
        AssetHandlerCallBack create = null, object cParam = null,
        AssetHandlerCallBack destroy = null, object dParam = null,
        float dDelay = -1.0f
    )
    {
        return new AssetHandler(id, pos, dir, root, create, cParam, destroy, dParam, dDelay);
    }
    public static AssetHandler Create(uint id, Vector3 pos, Vector3 dir, Transform root = null, float dDelay = -1.0f)
    {
        return new AssetHandler(id, pos, dir, root, null, null, null, null, dDelay);
    }

    private AssetHandler(uint id, Vector3 pos, Vector3 dir,
        Transform root = null,
        AssetHandlerCallBack create = null, object cParam = null,
        AssetHandlerCallBack destroy = null, object dParam = null,
        float dDelay = -1.0f
    )
    {
        // Example: the first handler created gets Index 1 and the next gets 2, whatever their
        // asset ids.
        m_Index = ++AssetIndex;
        m_ID = id;

        m_Parent = root;

        m_Pos = pos;
        m_Dir = dir;

        m_CreateCallBack = create;
        m_CreateParam = cParam;

        m_DestroyCallBack = destroy;
        m_DestroyParam = dParam;
        m_DestroyDelay = dDelay;
    }

    //Property
    private uint m_Index;
    public uint ID { get { return m_ID; } }
    public uint Index { get { return m_Index; } }
    /// <summary>
    /// Stays 0 until SetAsset receives a non-null transform.
    /// </summary>
    public int InstanceID { get { return m_InstanceID; } }
    public Transform Xform { get { return m_Xform; } }
    public GameObject GO { get { return m_GO; } }
    public Transform Parent { get { return m_Parent; } }
    public Vector3 Pos { get { return m_Pos; } }
    public Vector3 Dir { get { return m_Dir; } }
    public AssetHandlerCallBack CreateCallBack { get { return m_CreateCallBack; } }
    public object CreateParam { get { return m_CreateParam; } }
    public AssetHandlerCallBack DestroyCallBack { get { return m_DestroyCallBack; } }
    public object DestroyParam { get { return m_DestroyParam; } }
    public float DestroyDelay { get { return m_DestroyDelay; } }
    public eState State { get { return m_State; } }
    //Data
    private uint m_ID;
    private Transform m_Xform;
    private GameObject m_GO;
    private int m_InstanceID = 0;
    private Transform m_Parent;
    private Vector3 m_Pos;
    private Vector3 m_Dir;
    private AssetHandlerCallBack m_CreateCallBack;
    private object m_CreateParam;
    private AssetHandlerCallBack m_DestroyCallBack;
    private object m_DestroyParam;
    private float m_DestroyDelay;
    private eState m_State = eState.Init;

    /// <summary>
    /// True only while the state is exactly Spawned. A later WaitDel, TimeOut or Del makes it false
    /// again.
    /// </summary>
    public bool IsSucc()
    {
        return m_State == eState.Spawned;
    }

    /// <summary>
    /// Binds the transform once and returns its instance id. It returns 0 on a second call, after
    /// logging the error. A null inst also returns 0 and leaves the handler unbound, so a later
    /// call can still set it.
    /// </summary>
    public int SetAsset(Transform inst)
    {
        if (m_Xform != null)
        {
            LUtil.LogError("AssetHandler id:" + ID + " index:" + Index + " SetAsset mult times!!!!!!!   " + inst, false);
            return 0;
        }
        if (inst != null)
        {
            m_Xform = inst;
            m_GO = inst.gameObject;
            m_InstanceID = inst.GetInstanceID();
        }
        return m_InstanceID;
    }

    /// <summary>
    /// Accepts only a strictly later state, and skipping states is allowed. Example: Spawned(3) to
    /// WaitDel(4) returns true, and Init(0) to Spawned(3) also succeeds. Spawned to StartLoad(2),
    /// or to Spawned again, logs the error and returns false.
    /// </summary>
    public bool SetState(eState state)
    {
        if (state > m_State)
        {
            m_State = state;
            return true;
        }
        else
        {
            LUtil.LogError("AssetHandler id:" + ID + " index:" + Index + " SetState Error Old:" + m_State + " New:" + state, false);
        }
        return false;
    }
}
