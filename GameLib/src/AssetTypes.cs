using UnityEngine;

/// <summary>
/// Kind of asset folder AssetsDepsManager indexes: roles have texture, mesh, prefab and shader
/// lists; effects texture, prefab and shader lists; items only shaders; audio none.
/// </summary>
public enum AssetType
{
	Role,
	Effect,
	Item,
	Audio,
}

/// <summary>
/// Per-instance data an asset manager keeps for a spawned object: its scale when first spawned.
/// </summary>
public class AssetInfo
{
	private Vector3 m_Size;

	public AssetInfo(Vector3 localScale)
	{
		m_Size = localScale;
	}

	public Vector3 Size
	{
		get { return m_Size; }
	}
}

/// <summary>
/// A scene prefab's dependency: the bundle name and its index among the scene's bundles.
/// </summary>
public struct DepsObj
{
	public string Name;
	public int Index;
}

/// <summary>
/// A material and the id of the texture property a scene texture is bound to.
/// </summary>
public class MatProp
{
	public Material MatObj;
	public int PropNameId;
}
