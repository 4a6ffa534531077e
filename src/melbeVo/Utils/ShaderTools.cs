using UnityEngine;

namespace melbeVo.Utils
{
    /// <summary>
    /// 着色器工具
    /// </summary>
    public class ShaderTools
    {
        /// <summary>
        /// Objects made from asset bundles get this build's shaders, found again by name.
        /// </summary>
        public static void ForceShaderSpecifyObj(GameObject go)
        {
            foreach (Renderer r in go.GetComponentsInChildren<Renderer>())
            {
                if (r.sharedMaterial != null && r.sharedMaterial.shader != null)
                {
                    r.sharedMaterial.shader = Shader.Find(r.sharedMaterial.shader.name);
                }
            }
        }
    }

    public static class GameObjectExtension
    {
        /// <summary>
        /// 铺满父节点
        /// </summary>
        public static void AutoFit(this GameObject go)
        {
            RectTransform rt = go.GetComponent<RectTransform>();
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.offsetMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;
        }
    }
}
