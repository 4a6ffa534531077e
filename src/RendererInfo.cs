/*
 * Serializable record of a MeshRenderer's lightmap index and offset-scale.
 */
using System;
using UnityEngine;

[Serializable]
public struct RendererInfo
{
    public MeshRenderer renderer; 
    public int lightmapIndex; 
    public Vector4 lightmapOffsetScale;
}
