/*
 * Builds lookup tables at game start that tie scene assets to the prefab components and materials
 * that use them. Init reads PrefabsDeps.conf into per-prefab dependency lists and loads every
 * GameObject from the Prefabs bundle. It groups their MeshFilters and mesh-mode particle renderers
 * by object name, then uses MeshMFilter.conf to attach those groups to mesh keys. It rebinds
 * material shaders through NewAssetBundleManager.ShaderMap and uses TexMatProp.conf to map texture
 * keys to material and property pairs. All maps live on the lazily created Instance and are filled
 * once IsInit turns true; DestoryTex and DestoryMesh later free the asset held for a key but keep
 * the entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;


/// <summary>
/// Per-prefab entry of PrefabDepsMap: the texture and mesh dependency lists from the config file,
/// plus the prefab object found in the bundle and matched by name.
/// </summary>
public class PrefabDepsData
{
    public DepsObj[] TexDeps;
    public DepsObj[] MeshDeps;
    public GameObject PrefabObj;
}

/// <summary>
/// Per-texture entry of TexMatMap: every material and property-id pair listed for this texture key,
/// plus the texture slot that DestoryTex clears.
/// </summary>
public class TexMatData
{
    public MatProp[] MatPropArray;
    public Texture TexObj;
}

/// <summary>
/// Per-mesh entry of MeshFilterMap: the MeshFilters and mesh-mode particle renderers listed for
/// this key in MeshMFilter.conf, plus the mesh slot that DestoryMesh clears.
/// </summary>
public class MeshMFilterData
{
    public List<MeshFilter> MeshFilterList;
    public List<ParticleSystemRenderer> MeshPSRenderList;
    public Mesh MeshObj;
    public bool IsError = false;
}

public class AssetBoundleData
{
    public AssetBundleCreateRequest Req;
    public Dictionary<string, TexMatData> TexsMap;
    public Dictionary<string, MeshMFilterData> MeshsMap;
}

public class SceneAssetsManager
{
    public Dictionary<string, PrefabDepsData> PrefabDepsMap = new Dictionary<string, PrefabDepsData>();
    public Dictionary<string, TexMatData> TexMatMap = new Dictionary<string, TexMatData>();
    public Dictionary<string, MeshMFilterData> MeshFilterMap = new Dictionary<string, MeshMFilterData>();

    /// <summary>
    /// Set only at the very end of Init, so it stays false while the coroutine is still waiting on
    /// the bundle load.
    /// </summary>
    private bool m_IsInit = false;
    public bool IsInit
    {
        get { return m_IsInit; }
    }


    private static SceneAssetsManager m_instance;
    /// <summary>
    /// Created lazily on first access, without any locking.
    /// </summary>
    public static SceneAssetsManager Instance
    {
        get
        {
            if(null == m_instance)
            {
                m_instance = new SceneAssetsManager();
            }
            return m_instance;
        }
    }

    public Dictionary<string, AssetBoundleData> AssetBoundleMap = new Dictionary<string, AssetBoundleData>();

    private bool isEditor = false;
    #region 进入游戏时候的初始化

    // 进入游戏时候的初始化
    public IEnumerator Init()
    {
        // After a completed run, further calls do nothing; because the method yields while the
        // bundle loads, it must be driven as a coroutine.
        if(false == m_IsInit)
        {
            JsonData dataPrefabs = FileList.ReadJsonFile(SConfig.LocalSceneConfigDir + "PrefabsDeps.conf");

            // Each key of PrefabsDeps.conf is a prefab name, and its value holds 'tex' and 'mesh'
            // arrays of entries with 'n' (name) and 'i' (index).
            foreach(var kv in dataPrefabs.Inst_Object)
            {
                var k = kv;
                PrefabDepsData m_PrefabDepsData = new PrefabDepsData();

                // Any exception while reading 'tex', such as a missing key, is swallowed, so
                // TexDeps stays null or partly filled and the prefab is still registered; the
                // 'mesh' block below behaves the same way.
                try
                {
                    var texdep = k.Value["tex"];
                    m_PrefabDepsData.TexDeps = new DepsObj[texdep.Count];
                    for (int i = 0; i < texdep.Count; i++)
                    {
                        m_PrefabDepsData.TexDeps[i].Name = texdep[i]["n"].ToString();
                        m_PrefabDepsData.TexDeps[i].Index = texdep[i]["i"].ToInt32();
                    }
                }
                catch (System.Exception)
                    {}

                try
                {
                    var meshdep = k.Value["mesh"];
                    m_PrefabDepsData.MeshDeps = new DepsObj[meshdep.Count];
                    for (int i = 0; i < meshdep.Count; i++)
                    {
                        m_PrefabDepsData.MeshDeps[i].Name = meshdep[i]["n"].ToString();
                        m_PrefabDepsData.MeshDeps[i].Index = meshdep[i]["i"].ToInt32();
                    }
                }
                catch (System.Exception)
                    {}

                PrefabDepsMap.Add(k.Key, m_PrefabDepsData);
 
            }

            //读取  预设
            AssetBundleCreateRequest assetBoundleReq = null;
            NewAssetBundleManager.LoadAssetBundle(SConfig.LocalSceneAssetDir, "Prefabs", out assetBoundleReq);
            // Polls once per frame until the bundle request completes.
            while (false == assetBoundleReq.isDone)
            {
                yield return null;
            }

            UnityEngine.Object[] gos = assetBoundleReq.assetBundle.LoadAll(typeof(GameObject));

            // Unload(false) releases the bundle itself but keeps the objects already loaded from
            // it, so gos stays usable.
            assetBoundleReq.assetBundle.Unload(false);
            assetBoundleReq = null;

            // Temporary indexes from GameObject name to every MeshFilter or particle renderer with
            // that name across all prefabs; for example, two prefabs that each have a child named
            // Rock with a MeshFilter give a two-element list under Rock.
            Dictionary<string, List<MeshFilter>> tempMeshFilterListMap = new Dictionary<string, List<MeshFilter>>();
            Dictionary<string, List<ParticleSystemRenderer>> tempMeshPSRenderListMap = new Dictionary<string, List<ParticleSystemRenderer>>();

            for (int i = 0; i < gos.Length; i++)
            {
                GameObject prefabObj = gos[i] as GameObject;

                // Passing true includes inactive children.
                MeshFilter[] mfs = prefabObj.GetComponentsInChildren<MeshFilter>(true);

                for (int j = 0; j < mfs.Length; j++)
                {
                    List<MeshFilter> tmf = null;
                    if (false == tempMeshFilterListMap.TryGetValue(mfs[j].name, out tmf))
                    {
                        tmf = new List<MeshFilter>();
                        tempMeshFilterListMap.Add(mfs[j].name, tmf);
                    }
                    tmf.Add(mfs[j]);
                }

                ParticleSystemRenderer[] pss = prefabObj.GetComponentsInChildren<ParticleSystemRenderer>(true);
                foreach (var ps in pss)
                {
                    // Only particle renderers in Mesh render mode are indexed.
                    if (ps.renderMode != ParticleSystemRenderMode.Mesh)
                        continue;
                    List<ParticleSystemRenderer> tpsList = new List<ParticleSystemRenderer>();
                    if (false == tempMeshPSRenderListMap.TryGetValue(ps.name, out tpsList))
                    {
                        tpsList = new List<ParticleSystemRenderer>();
                        tempMeshPSRenderListMap.Add(ps.name, tpsList);
                    }

                    tpsList.Add(ps);
                }

                PrefabDepsData pd = null;
                // The prefab object is attached to its config entry by name; a bundle prefab
                // missing from the config is only logged, and its components stay indexed above.
                if (PrefabDepsMap.TryGetValue(prefabObj.name, out pd))
                {
                    pd.PrefabObj = prefabObj;
                }
                else
                {
                    Debug.LogError("No find prefab in conf file!!!!" + prefabObj.name);
                }
            }

            //读取Mesh MeshFilter 对应关系数据

            JsonData dataMeshMFilter = FileList.ReadJsonFile(SConfig.LocalSceneConfigDir + "MeshMFilter.conf");
            // Each key names a mesh entry; 'F' lists object names whose MeshFilters belong to it
            // and 'P' lists object names of particle renderers. A name absent from the prefabs is
            // logged and skipped, and one name can add several components.
            foreach (var kv in dataMeshMFilter.Inst_Object)
            {
                MeshMFilterData MeshMF = null;
                // Reuses an existing entry, so a key that is already present gets appended to
                // instead of throwing.
                if (false == MeshFilterMap.TryGetValue(kv.Key, out MeshMF))
                {
                    MeshMF = new MeshMFilterData();
                    MeshMF.MeshFilterList = new List<MeshFilter>();
                    MeshMF.MeshPSRenderList = new List<ParticleSystemRenderer>();
                    MeshFilterMap.Add(kv.Key, MeshMF);
                }
 
                JsonData tmpMF = kv.Value["F"];
                 for (int i = 0; i < tmpMF.Count; i++)
                {
                    string name = tmpMF[i].ToString();

                    List<MeshFilter> t_mf = null;

                    if(false == tempMeshFilterListMap.TryGetValue(name, out t_mf))
                    {
                        Debug.LogError("not find meshFilter!! " + name);
                        continue;
                    }

                    foreach(MeshFilter imf in t_mf)
                    {
                        MeshMF.MeshFilterList.Add(imf);
                    }                   
                }

                JsonData tmpPS = kv.Value["P"];
                 for (int i = 0; i < tmpPS.Count; i++)
                {
                    string name = tmpPS[i].ToString();

                    List<ParticleSystemRenderer> t_mf = null;

                    if(false == tempMeshPSRenderListMap.TryGetValue(name, out t_mf))
                    {
                        Debug.LogError("not find meshFilter!! " + name);
                        continue;
                    }

                    foreach(ParticleSystemRenderer imf in t_mf)
                    {
                        MeshMF.MeshPSRenderList.Add(imf);
                    }                   
                }
            }

            

            //读取shader
            UnityEngine.Object[] Mats = Resources.FindObjectsOfTypeAll(typeof(Material));
            // Collects every loaded material, including those in the prefabs just loaded; when
            // names repeat, the last one found wins in MatNameMap.
            Dictionary<string, Material> MatNameMap = new Dictionary<string, Material>();
            for (int i = 0; i < Mats.Length; i++)
            {
                Material mat = Mats[i] as Material;
                MatNameMap[mat.name] = mat;

                // A material whose shader has an empty name is still indexed by name but gets no
                // shader rebinding.
                if (string.IsNullOrEmpty(mat.shader.name))
                    continue;

                Shader realsh = null;
                // ShaderMap holds one shader per name, so materials sharing a shader name end up
                // on the same instance, and the first material met with that name decides which
                // one.
                if (false == NewAssetBundleManager.ShaderMap.TryGetValue(mat.shader.name, out realsh))
                {
                    realsh = mat.shader;
                    // An unsupported shader, or any shader when isEditor is set, is replaced by
                    // the shader of the same name from Shader.Find. If none exists outside the
                    // editor, the material is logged and skipped, and nothing is cached for that
                    // name.
                    if (false == realsh.isSupported || isEditor)
                    {
                        realsh = Shader.Find(realsh.name);
                        if (realsh == null)
                        {
                            if(isEditor) 
                                realsh = mat.shader;
                            else
                            {
                                Debug.LogError("shader no find!!  shaderName = " + mat.shader.name);
                                continue;
                            }
                        }
                        mat.shader = realsh;
                    }
                    // A supported shader in a player build is cached as it is, so later materials
                    // with the same shader name reuse it.
                    NewAssetBundleManager.ShaderMap.Add(realsh.name, realsh);
                }
                else
                {
                    mat.shader = realsh;
                }
                
            }

            //-------------------------------------------
            //读取材质对应关系数据
            JsonData dataTexMatProp = FileList.ReadJsonFile(SConfig.LocalSceneConfigDir + "TexMatProp.conf");
            // Each key is a texture key, and its value is an array of entries with 'n' (material
            // name) and 'p' (shader property name).
            foreach (var kv in dataTexMatProp.Inst_Object)
            {
                var k = kv;
                TexMatData tempTexMatData = new TexMatData();
                var mapms = k.Value;
                tempTexMatData.MatPropArray = new MatProp[mapms.Count];
                
                for (int i = 0; i < mapms.Count; i++)
                {
                    var v = mapms[i];
                    string matName = v["n"].ToString();
                    string propName = v["p"].ToString();
                    Material realMat = null;
                    
                    // A material name that is not found is logged, but the entry is still stored
                    // with a null MatObj, so array positions stay aligned with the config.
                    if(false == MatNameMap.TryGetValue(matName, out realMat))
                    {
                        Debug.LogError("conf mat info in MaterialOjects no exist  " + matName);
                    }

                    MatProp mp = new MatProp();
                    mp.MatObj = realMat;

                    // The property name is converted once to Unity's integer property id.
                    mp.PropNameId = Shader.PropertyToID(propName);

                    tempTexMatData.MatPropArray[i] = mp;
                }

                TexMatMap.Add(k.Key, tempTexMatData);
            }

            m_IsInit = true;
        }
        yield break;
    }

    #endregion

    /// <summary>
    /// Destroys the texture held for a key, including asset-backed objects since the second
    /// argument allows destroying assets, then clears the slot and keeps the material bindings; an
    /// unknown key is ignored.
    /// </summary>
    public void DestoryTex(string texName)
    {
        TexMatData texMatData = null;
        if(TexMatMap.TryGetValue(texName, out texMatData))
        {
            Object.DestroyImmediate(texMatData.TexObj, true);
            texMatData.TexObj = null;
        }
    }

    /// <summary>
    /// Works like DestoryTex for the mesh slot; the MeshFilter and particle renderer lists stay in
    /// place.
    /// </summary>
    public void DestoryMesh(string meshName)
    {
        MeshMFilterData _tmfd = null;
        if(MeshFilterMap.TryGetValue(meshName, out _tmfd))
        {
            Object.DestroyImmediate(_tmfd.MeshObj, true);
            _tmfd.MeshObj = null;
        }
    }
}
