/*
 * Merges a prefab's own lightmaps into the scene's LightmapSettings.lightmaps and points its
 * renderers at the merged slots. AddLightmap appends each far texture not already present,
 * together with its matching near texture, and reuses the slot of one that is. It builds a map
 * from prefab slot to scene slot, then rewrites each renderer's lightmapIndex and scale offset
 * through that map.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LightMapAssets : ScriptableObject
{
    public Texture2D[] lightmapFar;
    public Texture2D[] lightmapNear;

    public Material[] m_materials;
}
/// <summary>
/// 读取预制自带光照信息
/// </summary>
public class PrefabLightMapReadTool
{
    /// <summary>
    /// 把光照数据拷贝到当前场景
    /// </summary>
    public static void AddLightmap(MyPrefabLightmapData obj, int identy = -1)
    {
        if (obj.m_RendererInfo == null || obj.m_RendererInfo.Length == 0)
        {
            return;
        }

        var orig = LightmapSettings.lightmaps;
        var combinedList = new List<LightmapData>(orig);
        
        int count = obj.m_LightmapFars.Length;
        int[] indexs = new int[count];
        for (int i = 0, imax = count; i < imax; i++)
        {
            // With identy set, every prefab slot uses the far map at identy, so all renderers
            // share one lightmap.
            int farIndex = identy == -1 ? i : identy;
            //相同的fartex返回同一序号
            int index = GetLightMapIndex(combinedList, obj.m_LightmapFars[farIndex]);
            if (index == -1)
            {
                // For example, a scene with 2 lightmaps and 2 new far maps gives indexs {2, 3},
                // and a renderer stored with index 1 then gets 3.
                indexs[i] = combinedList.Count;
                LightmapData item = new LightmapData();
                item.lightmapFar = obj.m_LightmapFars[farIndex];
                // Near maps are optional and may be fewer than far maps; missing ones leave
                // lightmapNear unset. The near map comes from the same slot as the far map.
                if (farIndex < obj.m_LightmapNears.Length)
                {
                    item.lightmapNear = obj.m_LightmapNears[farIndex];
                }

                combinedList.Add(item);
                
            }
            else
            {
                indexs[i] = index;
            }
        }

        //设置索引
        SetRendererLightMapIndex(obj.m_RendererInfo, indexs);

        // The scene settings are reassigned only when new slots were appended.
        if (combinedList.Count > orig.Length)
        {
            LightmapSettings.lightmaps = combinedList.ToArray();
        }
    }

    static int GetLightMapIndex(List<LightmapData> list, Texture2D lightmapfar)
	{
        int index = -1;
		for (int i = 0, imax = list.Count; i < imax; i++)
		{
            if (lightmapfar.Equals(list[i].lightmapFar))
            {
                index = i;
                break;
            }
		}

		return index;
	}

    static void SetRendererLightMapIndex(RendererInfo[] info, int[] lmindex)
	{
        for (int i = 0; i < info.Length; i++)
        {
            RendererInfo r = info[i];
            // r.lightmapIndex is the prefab-local slot and must be below the far map count.
            r.renderer.lightmapIndex = lmindex[r.lightmapIndex];
            r.renderer.lightmapScaleOffset = r.lightmapOffsetScale;
        }
	}
}
