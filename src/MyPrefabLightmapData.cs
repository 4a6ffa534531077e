/*
 * Holds a prefab's baked lightmap textures and renderer data, and hands them to
 * PrefabLightMapReadTool on start and whenever identy changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MyPrefabLightmapData : MonoBehaviour
{
	public RendererInfo[] m_RendererInfo;
	public Texture2D[] m_LightmapFars;
	public Texture2D[] m_LightmapNears;
    public int identy = -1;
    int lastIdenty = -1;
    void Start()
    {
        PrefabLightMapReadTool.AddLightmap(this, identy);
    }
    void Update()
    {
        // ExecuteInEditMode makes this also run in the editor, so editing identy re-applies the
        // lightmaps.
        if (identy != lastIdenty)
        {
            PrefabLightMapReadTool.AddLightmap(this, identy);
            lastIdenty = identy;
        }
    }
}
