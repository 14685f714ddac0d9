/*
 * Tracks one asset that is loaded from its own asset bundle and afterwards held only through a
 * weak reference. A caller starts the asynchronous bundle creation with CreateAssetBundleReq,
 * polls IsDone, then calls LoadAssetObj, which takes the bundle's main asset, records it weakly,
 * unloads the bundle and drops the request. Later LoadAssetObj calls, with no request pending,
 * fall back to TryGetObj, so they succeed only while the object has not been collected.
 */
using UnityEngine;
using System;


public class AssetData
{
    protected int m_Index;
    protected string m_Name;
    /// <summary>
    /// Weak, so the loaded object can be collected once nothing else holds it; TryGetObj then
    /// reports a miss.
    /// </summary>
    protected WeakReference m_WeakObj;
    protected AssetBundleCreateRequest m_AssetBundleReq;

    public AssetData(int index, string name)
    {
        m_Index = index;
        m_Name = name;
        m_WeakObj = null;
        m_AssetBundleReq = null;
    }
	
	public int Index
	{
		get {return m_Index;}
	}
	
    public virtual bool TryGetObj(out UnityEngine.Object obj)
    {
        // IsAlive alone is not enough: the target is also cast and checked against null, since a
        // destroyed Unity object compares equal to null.
        if (null != m_WeakObj && m_WeakObj.IsAlive)
        {
            obj = m_WeakObj.Target as UnityEngine.Object;
            if (null != obj)
            {
                return true;
            }
        }
        obj = null;
        return false;
    }

    public virtual void CreateAssetBundleReq(string path)
    {
        if(null == m_AssetBundleReq)
        {
            // Does nothing while a request exists, so repeated calls don't start a second load; if
            // the load fails the request stays null and IsDone reports true.
            NewAssetBundleManager.LoadAssetBundle(path, m_Name, out m_AssetBundleReq);
        }     
    }

    public virtual bool IsDone()
    {
        if(null == m_AssetBundleReq)
        {
            return true;
        }
        return m_AssetBundleReq.isDone;
    }
    
    public virtual bool LoadAssetObj(out UnityEngine.Object obj)
    {
        if(null == m_AssetBundleReq)
        {
            if(false == TryGetObj(out obj))
            {
                Debug.LogError("CreateObj error!! AssetBundleReq fail!!");
                return false;
            }
             
            return true;
        }
        
        bool isDone = m_AssetBundleReq.isDone;
        if(isDone)
        {
            if(null == m_AssetBundleReq.assetBundle)
            {
                Debug.LogError("m_AssetBundleReq.assetBundle == null!!  assetName = " + m_Name);
                m_AssetBundleReq = null;
                obj = null;
                return false;
            }
            UnityEngine.Object outObj = m_AssetBundleReq.assetBundle.mainAsset;
            if(null == outObj)
            {
                Debug.LogError("m_AssetBundleReq.assetBundle.mainAsset == null!!  assetName = " + m_Name);
                m_AssetBundleReq.assetBundle.Unload(false);
                m_AssetBundleReq = null;
                obj = null;
                return false;
            }
            m_WeakObj = new WeakReference(outObj);
            // Unload(false) frees the bundle but keeps the loaded asset usable; clearing the
            // request sends later calls to the weak-reference path.
            m_AssetBundleReq.assetBundle.Unload(false);
            m_AssetBundleReq = null;
            obj = outObj;
        }
        else
        {
            obj = null;
        }  
        // False here means still loading rather than failed, so the caller must poll again.
        return isDone;
    }
}
