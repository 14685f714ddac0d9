/*
 * Extends AssetData for a prefab bundle whose readiness also depends on texture and skinned mesh
 * entries held by an AssetsDepsManager and addressed through the two index arrays. IsDone reports
 * true only when the prefab request and every listed dependency are done. When the bundle
 * finishes, LoadAssetObj walks its materials, sets each shader from
 * NewAssetBundleManager.ShaderMap by way of the manager's material-to-shader-name map, and binds
 * textures loaded from the manager's texture entries before unloading the bundle. ClearAssetBundle
 * releases one reference on each listed skinned mesh entry.
 */
using UnityEngine;
using System;

public class PrefabDepsIndexs : AssetData
{  
    /// <summary>
    /// Indexes into m_DepsManager.TextureDataArray and MeshDataArray; empty by default, so the
    /// loops in IsDone, LoadAssetObj and ClearAssetBundle simply skip.
    /// </summary>
    public int[] TextureIndexs = new int[0];
    public int[] SkinnedMeshIndexs = new int[0];
    AssetsDepsManager m_DepsManager;

    public PrefabDepsIndexs(string name, AssetsDepsManager depsManager)
    :base(0, name)
    {
        m_DepsManager = depsManager;
    }
    
    public override bool IsDone()
    {      
        // A null request counts as done here, so then only the dependencies decide.
        if(null != m_AssetBundleReq && 
        false == m_AssetBundleReq.isDone)
        {
            return false;
        }
        
        for(int i = 0; i < TextureIndexs.Length; ++i)
        {
            int texIdx = TextureIndexs[i];
            if(false == m_DepsManager.TextureDataArray[texIdx].IsDone())
            {
                return false;
            }
        }
		
        for(int i = 0; i < SkinnedMeshIndexs.Length; ++i)
        {
            int meshIdx = SkinnedMeshIndexs[i];
            if(false == m_DepsManager.MeshDataArray[meshIdx].IsDone())
            {
                return false;
            }
        }
        return true;
    }
    
    public override bool LoadAssetObj(out UnityEngine.Object obj)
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
            UnityEngine.Object outObj = m_AssetBundleReq.assetBundle.mainAsset;
            m_WeakObj = new WeakReference(outObj);
            UnityEngine.Object[] matArray = m_AssetBundleReq.assetBundle.LoadAll(typeof(Material));
            foreach(UnityEngine.Object mat in matArray)
            {
                Material material = (Material)mat;
                string shaderName = null;
                // A material missing from either map keeps its current shader; the miss is only
                // logged.
                if(m_DepsManager.MatShaderMap.TryGetValue(material.name, out shaderName))
                {
                    Shader shader = null;
                    if (NewAssetBundleManager.ShaderMap.TryGetValue(shaderName, out shader))
                    {
                        material.shader = shader;
                        if(false == shader.isSupported)
                        {
                            Debug.LogError("Shader.isSupported = " + shader.isSupported + ", shaderName = " + shaderName);
                        }
                    }
                    else
                    {
                        Debug.LogError("no find shader material = " + material.name + ", shaderName = " + shaderName);
                    }
                }
                else
                {
                    Debug.LogError("no find shader name material = " + material.name);
                }
                
                
                // Textures are rebound only when this prefab lists texture dependencies; a
                // material with no entry in MatPropTexMap is skipped by the continue.
                if(TextureIndexs.Length > 0)
                {
                    int[,] matPropTexPairs = null;
                    if(!m_DepsManager.MatPropTexMap.TryGetValue(material.name, out matPropTexPairs))
                        continue;
                    
                    // Each row pairs a shader property id in column 0 with a texture index in
                    // column 1; for example row {p, 3} sets property p to the object loaded from
                    // TextureDataArray[3].
                    int length = matPropTexPairs.GetLength(0);
                    for (int i = 0; i < length; i++)
                    {
                        UnityEngine.Object texture = null;
                        int index = matPropTexPairs[i, 1];        
                        // A texture that is still loading or has been collected returns false, and
                        // that property is left unset.
                        if(m_DepsManager.TextureDataArray[index].LoadAssetObj(out texture))
                        {
                            material.SetTexture(matPropTexPairs[i,0] , texture as Texture);
                        }
                    }
                }
            }
            
            m_AssetBundleReq.assetBundle.Unload(false);     // We not use Instantiate and Destroy. We just keep it!
            m_AssetBundleReq = null;
            obj = outObj;
        }
        else
        {
            obj = null;
        }  
        return isDone;
    }
    
    public void ClearAssetBundle()
    {
        for(int i = 0; i < SkinnedMeshIndexs.Length; ++i)
        {
            int meshIdx = SkinnedMeshIndexs[i];
            m_DepsManager.MeshDataArray[meshIdx].ClearAssetBundle();
        }
    }
}
