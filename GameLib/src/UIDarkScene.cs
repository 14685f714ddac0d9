/*
 * Darkens the scene with black exponential fog and makes every current actor emissive, then
 * restores the earlier fog on hide. Show saves the four fog settings before overriding them so
 * Show(false) can put them back. A repeated call with the same value does nothing. ExtraEmission
 * gives roles 2.5 and all other actors 2.
 */
using UnityEngine;

public class UIDarkScene : LSingleton<UIDarkScene>
{
	bool lastFog;
	Color lastFogColor;
	float lastFogDensity;
	FogMode lastFogMode;
	const float fogDensityMax = 0.1f;
	const float fogDensityMin = 0.04f;
	const float fogDensityGap = 0.01f;
	const float RoleEmissionExtra = 2.5f;
	const float MonsterEmissionExtra = 2f;

	public bool IsShow
	{
		get {
			return isShow;
		}
	}
	bool isShow = false;
	public void Show(bool show)
	{
		if (isShow == show) return;
		isShow = show;
		if (isShow)
		{
			lastFog = RenderSettings.fog;
			lastFogColor = RenderSettings.fogColor;
			lastFogDensity = RenderSettings.fogDensity;
			lastFogMode = RenderSettings.fogMode;
			RenderSettings.fog = true;
			RenderSettings.fogColor = Color.black;
			RenderSettings.fogDensity = fogDensityMax;
			RenderSettings.fogMode = FogMode.Exponential;
			foreach (EActor item in LSingleton<MScene>.Instance.GetAll().Values)
			{
				EActor actor = item;
				actor.avatar.SetEmission(true, ExtraEmission(actor.id));
			}
		}
		else
		{
			RenderSettings.fog = lastFog;
			RenderSettings.fogColor = lastFogColor;
			RenderSettings.fogDensity = lastFogDensity;
			RenderSettings.fogMode = lastFogMode;
			foreach (EActor item in LSingleton<MScene>.Instance.GetAll().Values)
			{
				EActor actor = item;
				actor.avatar.SetEmission(false, 0);
			}
		}
	}

	public void Brighten()
	{
		// Starting from 0.1, each call subtracts 0.01 while the density is above 0.04, so about
		// six calls reach the floor.
		if (RenderSettings.fogDensity > fogDensityMin)
		{
			RenderSettings.fogDensity -= fogDensityGap;
		}
	}

	public float ExtraEmission(uint id)
	{
		float extra = MonsterEmissionExtra;
		if (LSingleton<MBattle>.Instance.IsRole(id))
		{
			extra = RoleEmissionExtra;
		}
		return extra;
	}
}
