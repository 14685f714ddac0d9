/*
 * Forwards a quality level index to Unity, and turns a two-step LOD choice into a value applied as
 * the global maximum shader LOD.
 */
using UnityEngine;
using Utility;
using SoulProtocol;

public class CSetting : LSingleton<CSetting>
{
	public enum EN_LOD
	{
		LOW,
		HIGH,
	}

	public int LodVal;

	public void SetQualityLevel(int level)
	{
		QualitySettings.SetQualityLevel(level);
	}

	public void SetLodLevel (EN_LOD lod)
	{
		switch (lod) 
		{
			case EN_LOD.LOW: LodVal = 200; break;
			case EN_LOD.HIGH: LodVal = 250; break;
		}
		// An enum value other than LOW or HIGH leaves LodVal unchanged, so the previous value is
		// applied again.
		Shader.globalMaximumLOD = LodVal;
	}
}
