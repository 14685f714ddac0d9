/*
 * Holds one skinned mesh asset bundle request shared by several users through a reference count.
 * Each CreateAssetBundleReq call adds a reference, starting the load only for the first, and each
 * ClearAssetBundle call removes one; at zero the bundle is unloaded and the request dropped, so a
 * later call loads it again.
 */
using UnityEngine;
using System;


public class SkinnedMeshAssetData
{
    protected int m_Index;
    public string m_Name;
    protected WeakReference m_WeakObj;
    public AssetBundleCreateRequest m_AssetBundleReq;
    int m_RefCount;

    public SkinnedMeshAssetData(int index, string name)
    {
        m_Index = index;
        m_Name = name;
        m_WeakObj = null;
        m_AssetBundleReq = null;
        m_RefCount = 0;
    }
    
    public int Index
    {
        get {return m_Index;}
    }
    
    public void CreateAssetBundleReq(string path)
    {
        if(null == m_AssetBundleReq)
        {
            // A nonzero count with no request means the counts fell out of step; it is reset so
            // this load starts at one.
            if (0 != m_RefCount)
            {
                Debug.LogError("m_RefCount error!!! m_RefCount = " + m_RefCount);
                m_RefCount = 0;
            }
            
            NewAssetBundleManager.LoadAssetBundle(path, m_Name, out m_AssetBundleReq);
            
            
            // A failed load counts no reference.
            if(null == m_AssetBundleReq)
            {
                return;
            }
        }     
        m_RefCount++;    
    }
    
    public bool IsDone()
    {
        if(null == m_AssetBundleReq)
        {
            // A null request is logged and reported as done.
            Debug.LogError("AssetBundleReq is null!!!" + m_Name);
            return true;
        }   
        return m_AssetBundleReq.isDone;
    }
    
    public void ClearAssetBundle()
    {
        if(null == m_AssetBundleReq)
        {
            return;
        }
        
        // A call at zero is logged and the count is not taken below zero; the bundle is then
        // unloaded as at zero.
        if(0 == m_RefCount)
        {
            Debug.LogError("ClearAssetBundle error!!! m_RefCount = 0");
        }
        else
        {
            --m_RefCount;
        }
        
        if(0 == m_RefCount)
        {
            if(null != m_AssetBundleReq.assetBundle)
            {
                m_AssetBundleReq.assetBundle.Unload(false);
                m_AssetBundleReq = null;
            }
            else
            {
                m_AssetBundleReq = null;
            }
        }
    }
}
