/*
 * Turns per-folder JSON configuration files into index tables for textures, skinned meshes,
 * prefabs and material shaders. Init picks which tables to build from the asset type. The texture
 * and mesh passes fill the public data arrays and hand back name-to-index maps. The prefab pass
 * then uses those maps to turn each prefab's dependency names into array indices, so the texture
 * and mesh passes have to run first. The public arrays and dictionaries are replaced on each run.
 */
using System.IO;
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using System.Diagnostics;



public class AssetsDepsManager 
{
	/// <summary>
	/// Slot i holds the AssetData created for the i-th key of texDeps.conf; prefab and material
	/// tables store these slot numbers.
	/// </summary>
	public AssetData[] TextureDataArray = new AssetData[0];

	public SkinnedMeshAssetData[] MeshDataArray = new SkinnedMeshAssetData[0];

	/// <summary>
	/// Keyed by prefab name; each entry holds indices into TextureDataArray and MeshDataArray.
	/// </summary>
	public Dictionary<string, PrefabDepsIndexs> PrefabDepsDataMap = new Dictionary<string, PrefabDepsIndexs>();

	public Dictionary<string, string> MatShaderMap;

	///["materialName"][
	/// [0]=propIDIndex,[1]=textureDataArrayIndex
	///		..............[10]
	///				  ..[xx]
	///		]
	public Dictionary<string, int[,]> MatPropTexMap = new Dictionary<string, int[,]>(1);

	/// <summary>
	/// Maps a renderer name to its slot in MeshDataArray.
	/// </summary>
	public Dictionary<string, int> MeshRendererMeshMap;

	private bool isDeps = false;
	public bool IsDeps { get { return isDeps; } }

	public void Init(string assetDir, AssetType assetType)
	{
		Dictionary<string, int> tmpTextureIndexMap = null;
		Dictionary<string, int> tmpMeshIndexMap = null;
		// The order matters here: makePrefabDeps resolves names through the maps built just before
		// it. Effect passes a null mesh map, so any "m" entry logs an error and stores index 0.
		// Item builds only the shader map and leaves isDeps false. Audio and any other type build
		// nothing.
		switch (assetType) 
		{
		case AssetType.Role:
			makeTexDeps(assetDir, out tmpTextureIndexMap);
			makeMeshDeps(assetDir, out tmpMeshIndexMap);
			makePrefabDeps(assetDir, tmpTextureIndexMap, tmpMeshIndexMap);
			makeShaderDeps(assetDir);
			isDeps = true;
			break;
		case AssetType.Effect:
			makeTexDeps(assetDir, out tmpTextureIndexMap);
			makePrefabDeps(assetDir, tmpTextureIndexMap, tmpMeshIndexMap);
			makeShaderDeps(assetDir);
			isDeps = true;
			break;
		case AssetType.Item:
			makeShaderDeps(assetDir);
			isDeps = false;
			break;
		case AssetType.Audio:
			break;
		}
	}

	/// <summary>
	/// Each key of shaderDeps.conf is a shader name and its value is an array of material names.
	/// The result is inverted to material to shader, e.g. {"S":["a","b"]} gives a→S and b→S. A
	/// material listed under two shaders makes Add throw.
	/// </summary>
	private void makeShaderDeps(string assetDir)
	{
		JsonData shaderDepsConf = FileList.ReadJsonFile(Path.Combine(assetDir, "shaderDeps.conf"));
		// The total count of materials is used only to presize the dictionary.
		int c = 0;
		foreach (KeyValuePair<string, JsonData> s in shaderDepsConf.Inst_Object)
		{
			c += s.Value.Count;
		}
		MatShaderMap = new Dictionary<string, string>(c);
		foreach (KeyValuePair<string, JsonData> s in shaderDepsConf.Inst_Object)
		{
			for (int i = 0; i < s.Value.Count; i++)
			{
				MatShaderMap.Add("" + s.Value[i], s.Key);
			}
		}

	}

	private void makePrefabDeps(string assetDir, Dictionary<string,int> tmpTextureIndexMap, Dictionary<string, int> tmpMeshIndexMap)
	{
		JsonData prefabDepsConf = FileList.ReadJsonFile(Path.Combine(assetDir, "prefabDeps.conf"));
		PrefabDepsDataMap = new Dictionary<string, PrefabDepsIndexs>(prefabDepsConf.Count);

		PrefabDepsIndexs tmpFinalOne;
		JsonData tmpMemTexJD;
		int z;
		string tmpTexName;
		int tmpTexIndex;
		JsonData tmpMemMeshJD;
		string tmpMeshName;
		int tmpMeshIndex;
		foreach (KeyValuePair<string, JsonData> pair in prefabDepsConf.Inst_Object) 
		{
			tmpFinalOne = new PrefabDepsIndexs(pair.Key, this);
			// "t" lists texture names and "m" lists mesh names; either may be absent, which leaves
			// the matching index array unset.
			if (pair.Value.Contains("t")) 
			{
				tmpMemTexJD = pair.Value["t"];
				tmpFinalOne.TextureIndexs = new int[tmpMemTexJD.Count];

				for (z = 0; z < tmpMemTexJD.Count; z++)
				{
					tmpTexName = "" + tmpMemTexJD[z];
					// An unresolved name is logged and kept as index 0, which silently points at
					// the first texture or mesh.
					tmpTexIndex = 0;
					if(null == tmpTextureIndexMap || !tmpTextureIndexMap.TryGetValue(tmpTexName, out tmpTexIndex))
					UnityEngine.Debug.LogError("tmpTextureIndexMap no find tex name = " + tmpTexName);
					tmpFinalOne.TextureIndexs[z] = tmpTexIndex;
				}
			}
			if (pair.Value.Contains("m")) 
			{
				tmpMemMeshJD = pair.Value["m"];
				tmpFinalOne.SkinnedMeshIndexs = new int[tmpMemMeshJD.Count];

				for (z = 0; z < tmpMemMeshJD.Count; z++)
				{
					tmpMeshName = "" + tmpMemMeshJD[z];
					tmpMeshIndex = 0;
					if(null == tmpMeshIndexMap || !tmpMeshIndexMap.TryGetValue(tmpMeshName, out tmpMeshIndex))
					UnityEngine.Debug.LogError("tmpTextureIndexMap no find mesh name = " + tmpMeshName);
					tmpFinalOne.SkinnedMeshIndexs[z] = tmpMeshIndex;
				}
			}

			PrefabDepsDataMap.Add(pair.Key, tmpFinalOne);
		}

	}

	/// <summary>
	/// Each key of meshDeps.conf is a mesh name, and its array lists the renderer names that use
	/// it. Mesh slots follow the enumeration order of the keys. The returned map gives mesh name to
	/// slot, for use by makePrefabDeps.
	/// </summary>
	private void makeMeshDeps(string assetDir, out Dictionary<string, int> tmpMeshIndexMap)
	{
		JsonData meshDepsConf = FileList.ReadJsonFile(Path.Combine(assetDir, "meshDeps.conf"));
		MeshDataArray = new SkinnedMeshAssetData[meshDepsConf.Count];
		MeshRendererMeshMap = new Dictionary<string, int>(meshDepsConf.Count);
		tmpMeshIndexMap = new Dictionary<string, int>();

		int index = 0;
		foreach (KeyValuePair<string, JsonData> pair in meshDepsConf.Inst_Object) 
		{
			for (int i = 0; i < pair.Value.Count; i++)
			{
				// The indexer is used rather than Add, so a renderer listed under two meshes ends
				// up on the later one.
				MeshRendererMeshMap["" + pair.Value[i]] = index;
			}

			SkinnedMeshAssetData tmpMD = new SkinnedMeshAssetData(index, pair.Key + "_m");
			MeshDataArray[index] = tmpMD;
			tmpMeshIndexMap.Add(pair.Key, index);
			index++;
		}
	}

	/// <summary>
	/// In texDeps.conf, each key is a texture name and its value is an object of material name to
	/// property names. The texture's slot is recorded for every listed property, grouped by
	/// material, and keyed by the shader property ID. The same material and property under two
	/// textures makes Add throw.
	/// </summary>
	private void makeTexDeps(string assetDir, out Dictionary<string, int> tmpTextureIndexMap)
	{
		tmpTextureIndexMap = new Dictionary<string, int>();
		JsonData texDepsConf = FileList.ReadJsonFile(Path.Combine(assetDir, "texDeps.conf"));
		TextureDataArray = new AssetData[texDepsConf.Count];
		Dictionary<string, Dictionary<int, int>> matsArrayValMap = new Dictionary<string, Dictionary<int, int>>();
		int index = 0;
		foreach (KeyValuePair<string, JsonData> pair in texDepsConf.Inst_Object) 
		{
			foreach (KeyValuePair<string, JsonData> matsArrayVal in pair.Value.Inst_Object)
			{
				for (int i = 0; i < matsArrayVal.Value.Count; i++)
				{
					string propName = "" + matsArrayVal.Value[i];
					int propIDIndex = Shader.PropertyToID(propName);
					Dictionary<int, int> tmpMatArrayValMap = null;
					if(!matsArrayValMap.TryGetValue(matsArrayVal.Key, out tmpMatArrayValMap))
					{
						tmpMatArrayValMap = new Dictionary<int, int>();
						matsArrayValMap.Add(matsArrayVal.Key, tmpMatArrayValMap);
					}
					tmpMatArrayValMap.Add(propIDIndex, index);
				}
			}

			AssetData tmpTD = new AssetData(index, pair.Key + "_t");
			TextureDataArray[index] = tmpTD;
			tmpTextureIndexMap.Add(pair.Key, index);
			index++;
		}

		// Each material's table is flattened to rows of [propertyID, textureSlot]. For example, if
		// texture slot 0 lists {"matX":["_MainTex"]} and slot 1 lists {"matX":["_BumpMap"]}, then
		// matX gets two rows: (ID of _MainTex, 0) and (ID of _BumpMap, 1).
		MatPropTexMap = new Dictionary<string, int[,]>(matsArrayValMap.Count);
		foreach (KeyValuePair<string, Dictionary<int, int>> pair in matsArrayValMap)
		{
			int[,] tmpMatArrayValMapArr = new int[pair.Value.Count, 2];
			int jjj = 0;
			foreach (KeyValuePair<int, int> ipair in pair.Value)
			{
				tmpMatArrayValMapArr[jjj, 0] = ipair.Key;
				tmpMatArrayValMapArr[jjj, 1] = ipair.Value;
				jjj++;
			}
			MatPropTexMap.Add(pair.Key, tmpMatArrayValMapArr);
		}
	}
}
