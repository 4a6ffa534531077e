// Stand-in for the Unity engine: a perspective camera (field of view 60, over the screen) and
// the canvas.
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        const double k_HalfFov = 30.0 * Math.PI / 180.0;

        /// <summary>The first enabled camera on an active object.</summary>
        public static Camera main
        {
            // No MainCamera tag is checked, unlike Unity, which returns only a camera tagged
            // MainCamera.
            get
            {
                foreach (GameObject go in EngineHost.SceneObjects())
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.isActiveAndEnabled)
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        /// <summary>Pixels; z is the distance along the camera's forward.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            double tan = Math.Tan(k_HalfFov) * local.z;
            double aspect = (double)Screen.width / Screen.height;
            return new Vector3((float)(0.5 + 0.5 * local.x / (tan * aspect)), (float)(0.5 + 0.5 * local.y / tan), local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            double tan = Math.Tan(k_HalfFov) * position.z;
            double aspect = (double)Screen.width / Screen.height;
            Vector3 local = new Vector3(
                (float)((position.x / Screen.width * 2 - 1) * tan * aspect),
                (float)((position.y / Screen.height * 2 - 1) * tan),
                position.z);
            return transform.position + transform.rotation * local;
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2,
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;
        public int sortingOrder { get; set; }

        internal override bool needsRectTransform
        {
            get { return true; }
        }
    }
}
