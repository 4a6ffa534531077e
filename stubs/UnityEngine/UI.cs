// Stand-in for the Unity engine: the UI components (UnityEngine.UI), the event system
// (UnityEngine.EventSystems), scene loading (UnityEngine.SceneManagement) and UnityEngine.Events.
// Nothing is drawn: graphics keep their values, Text measures a fixed-width font, and the host
// stands for the input module by calling the pointer handlers.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        float m_Alpha = 1f;

        public float GetAlpha()
        {
            return m_Alpha;
        }

        public void SetAlpha(float alpha)
        {
            m_Alpha = alpha;
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public CanvasRenderer canvasRenderer
        {
            get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); }
        }

        internal override bool needsRectTransform
        {
            get { return true; }
        }

        /// <summary>No tween here: the alpha is set at once.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            canvasRenderer.SetAlpha(alpha);
        }

    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        Sprite m_OverrideSprite;

        public Sprite sprite { get; set; }
        public bool preserveAspect { get; set; }

        public Sprite overrideSprite
        {
            get { return m_OverrideSprite ?? sprite; }
            set { m_OverrideSprite = value; }
        }

        /// <summary>sizeDelta becomes the shown sprite's rect size.</summary>
        public void SetNativeSize()
        {
            Sprite shown = overrideSprite;
            if (shown != null)
            {
                // The anchors are left as they are here; Unity's Image.SetNativeSize also sets
                // anchorMax to anchorMin and divides the sprite size by the pixels per unit.
                rectTransform.sizeDelta = new Vector2(shown.rect.width, shown.rect.height);
            }
        }
    }

    /// <summary>Measured in a fixed-width font: each character 7 wide, each line 14 high, no wrapping.</summary>
    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";

        public float preferredWidth
        {
            get
            {
                int widest = 0;
                foreach (string line in (text ?? "").Split('\n'))
                {
                    widest = System.Math.Max(widest, line.Length);
                }
                return widest * 7f;
            }
        }

        public float preferredHeight
        {
            get { return (text ?? "").Split('\n').Length * 14f; }
        }
    }

    public class Selectable : UIBehaviour
    {
        public enum Transition
        {
            ColorTint = 1,
        }

        /// <summary>
        /// Starts at 0, which names no member here, whereas a Unity Selectable starts at ColorTint.
        /// </summary>
        public Transition transition { get; set; }
    }

    public class Button : Selectable
    {
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize,
        }

        public enum ScreenMatchMode
        {
            MatchWidthOrHeight,
        }

        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; }
        public ScreenMatchMode screenMatchMode { get; set; }
        public float matchWidthOrHeight { get; set; }
        /// <summary>
        /// These start at 0 here, whereas Unity's CanvasScaler starts referencePixelsPerUnit at 100
        /// and dynamicPixelsPerUnit at 1.
        /// </summary>
        public float referencePixelsPerUnit { get; set; }
        public float dynamicPixelsPerUnit { get; set; }
    }

    public class GraphicRaycaster : UIBehaviour
    {
        /// <summary>
        /// Appends every active graphic under this canvas that takes raycasts and whose screen
        /// rectangle holds the position. World units are taken as pixels, as on an overlay canvas.
        /// </summary>
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            // Hits come in GetComponentsInChildren order, unsorted; Unity's GraphicRaycaster puts
            // the graphic drawn on top first.
            foreach (Graphic g in GetComponentsInChildren<Graphic>())
            {
                if (!g.enabled || !g.raycastTarget)
                {
                    continue;
                }
                RectTransform rt = g.rectTransform;
                Rect r = rt.rect;
                Vector3 pos = rt.position, scale = rt.lossyScale;
                float minX = pos.x + r.x * scale.x, minY = pos.y + r.y * scale.y;
                float maxX = minX + r.width * scale.x, maxY = minY + r.height * scale.y;
                Vector2 p = eventData.position;
                if (p.x >= minX && p.x <= maxX && p.y >= minY && p.y <= maxY)
                {
                    resultAppendList.Add(new RaycastResult(g.gameObject));
                }
            }
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();

        internal override bool needsRectTransform
        {
            get { return true; }
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    /// <summary>current is the last EventSystem made.</summary>
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        void Awake()
        {
            current = this;
        }
    }

    public class StandaloneInputModule : UIBehaviour
    {
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        internal RaycastResult(GameObject go)
        {
            gameObject = go;
        }

        public GameObject gameObject { get; private set; }
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public class SceneManager
    {
        /// <summary>Done on the next frame; scenes have no content here.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return EngineHost.LoadScene(sceneName, mode == LoadSceneMode.Additive);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
