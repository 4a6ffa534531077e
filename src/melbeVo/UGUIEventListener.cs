/*
 * Attaches click and pointer-down callbacks to UI objects. Each Get reuses the listener component
 * already on the object or adds one. On every call it also moves the object to the named layer and
 * sets raycastTarget on the object's Graphic, if there is one. The event system then calls
 * OnPointerClick or OnPointerDown, which pass the object to the delegate when one is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace melbeVo
{
    public delegate void VoidDelegate(GameObject go);

    /// <summary>
    /// 快捷键
    /// </summary>
    public enum Enum_Key
    {
        Null,
    }

    /// <summary>
    /// 点击监听
    /// </summary>
    public class UGUIEventListener : MonoBehaviour, IPointerClickHandler
    {
        public VoidDelegate onClick;

        public static UGUIEventListener Get(GameObject go, string layerName, bool raycastTarget, Enum_Key key)
        {
            UGUIEventListener listener = go.GetComponent<UGUIEventListener>();
            if (listener == null)
            {
                listener = go.AddComponent<UGUIEventListener>();
            }
            SetRaycast(go, layerName, raycastTarget);
            return listener;
        }

        internal static void SetRaycast(GameObject go, string layerName, bool raycastTarget)
        {
            // NameToLayer gives -1 for a layer name that is not defined.
            go.layer = LayerMask.NameToLayer(layerName);
            Graphic graphic = go.GetComponent<Graphic>();
            if (graphic != null)
            {
                graphic.raycastTarget = raycastTarget;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (onClick != null)
            {
                onClick(gameObject);
            }
        }
    }

    /// <summary>
    /// 按钮按下监听
    /// </summary>
    public class UGUIBtnListener : Button, IPointerDownHandler
    {
        /// <summary>
        /// Since UGUIBtnListener is a Button, it keeps Button's onClick and adds this callback,
        /// which fires on press instead of release.
        /// </summary>
        public VoidDelegate onDown;

        public static UGUIBtnListener Get(GameObject go, string layerName, bool raycastTarget)
        {
            UGUIBtnListener listener = go.GetComponent<UGUIBtnListener>();
            if (listener == null)
            {
                listener = go.AddComponent<UGUIBtnListener>();
            }
            UGUIEventListener.SetRaycast(go, layerName, raycastTarget);
            return listener;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (onDown != null)
            {
                onDown(gameObject);
            }
        }
    }
}
