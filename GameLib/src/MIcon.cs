/*
 * Indexes icon atlas rows by id and answers atlas questions from the MCsv tables. InitIconAtlas
 * fills the icon map once from the Atlas_Icon and DevIcon tables. GetIconAtlas and GetIcon read
 * that map, and GetIcons and GetIconCount expose it. The atlas-name and depth helpers query the
 * ECsvAtlas table directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class MIcon : LSingleton<MIcon>
{
    public void Clear()
    {}

    public System.Collections.Generic.IEnumerable<ECsvAtlas_Icon> GetIcons()
    {
        return icons.Values;
    }

    public int GetIconCount()
    {
        return icons.Count;
    }

	public List<string> PreLoadCityAtlasNames()
	{
		List<string> atlasNames = new List<string>();
        foreach (var plist in LSingleton<MCsv>.Instance.GetSIdDict<ECsvAtlas>())
		{
			// Atlases with isInit 1 are listed here and those with 2 by PreLoadBattleAtlasNames;
			// the names returned are the table's string keys.
			if (((ECsvAtlas)plist.Value).isInit == 1)
			{
				atlasNames.Add(plist.Key);
			}
		}
		return atlasNames;
	}

	public List<string> PreLoadBattleAtlasNames()
	{
		List<string> atlasNames = new List<string>();
        foreach (var plist in LSingleton<MCsv>.Instance.GetSIdDict<ECsvAtlas>())
        {
            if (((ECsvAtlas)plist.Value).isInit == 2)
            {
				atlasNames.Add(plist.Key);
            }
        }
		return atlasNames;
	}
	
    public float GetAtlasZ(string name)
    {
        float defz = 100;
        // Before the download completes the table is not consulted and 100 is returned, as it also
        // is for unknown names.
        if (Main.Instance != null && GlobalStates.IsDownloaded == false)
        {
            return defz;
        }

		ECsvAtlas atlasInfo;
		if (LSingleton<MCsv>.Instance.TryGetValue(name, out atlasInfo))
        {
			return atlasInfo.z;
        }
        return defz;
    }

    private Dictionary<uint, ECsvAtlas_Icon> icons = new Dictionary<uint, ECsvAtlas_Icon>();

    public class AtlasInfo
    {
        public float z = 100;
        public int isInit = 0;
    }

    public ECsvAtlas_Icon GetIconAtlas(int id)
    {
        // A negative id becomes a large uint and is reported as not found.
        uint nValue = (uint)id;
        if (!icons.ContainsKey(nValue))
        {
            LUtil.LogError("Icon id error!!! " + nValue);
            return null;
        }
        return icons[nValue];
    }
	
    public void InitIconAtlas()
    {
        // Runs only while the map is empty, so once filled it is never reloaded; if both tables
        // are missing, a later call tries again.
        if (icons.Count > 0)
            return;

		var t = LSingleton<MCsv>.Instance.GetDict<ECsvAtlas_Icon>("Atlas_Icon");
		var tDev = LSingleton<MCsv>.Instance.GetDict<ECsvAtlas_Icon>("DevIcon");
        if (t != null)
        {
            foreach(ECsvBase csvBase in t.Values)
            {
				ECsvAtlas_Icon icon = (ECsvAtlas_Icon)csvBase;
                icons[icon.id] = icon;
            }
        }

        // DevIcon is read second, so its rows replace Atlas_Icon rows that have the same id.
        if (tDev != null)
        {
            foreach (ECsvBase csvBase in tDev.Values)
            {
                ECsvAtlas_Icon icon = (ECsvAtlas_Icon)csvBase;
                icons[icon.id] = icon;
            }
        }
    }

    public string GetIcon(int id)
    {
        ECsvAtlas_Icon info = GetIconAtlas(id);
        if (info != null)
            return (info.icon);
        // Empty string when the id is unknown; GetIconAtlas has already logged it.
        return "";
    }
}
