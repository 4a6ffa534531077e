// Stand-in for the Unity engine: Transform and RectTransform, the scene hierarchy and its poses.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPosition;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;

        public virtual Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        /// <summary>
        /// No setter in this stub, unlike Unity's Transform.parent, so reparenting can only go
        /// through SetParent.
        /// </summary>
        public Transform parent
        {
            get { return m_Parent; }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.ToWorld(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.ToLocal(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        /// <summary>
        /// Read-only here, while Unity's eulerAngles can also be set.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
        }

        /// <summary>
        /// Internal here; Unity's lossyScale is public.
        /// </summary>
        internal Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Mul(m_Parent.lossyScale, m_LocalScale); }
        }

        // a point in this transform's space to world space
        internal Vector3 ToWorld(Vector3 p)
        {
            Vector3 q = localPosition + m_LocalRotation * Mul(m_LocalScale, p);
            return m_Parent == null ? q : m_Parent.ToWorld(q);
        }

        internal Vector3 ToLocal(Vector3 p)
        {
            if (m_Parent != null)
            {
                p = m_Parent.ToLocal(p);
            }
            Vector3 d = Quaternion.Inverse(m_LocalRotation) * (p - localPosition);
            return Div(d, m_LocalScale);
        }

        static Vector3 Mul(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = parent == null ? null : parent;
            if (m_Parent != null)
            {
                m_Parent.m_Children.Add(this);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                m_LocalScale = m_Parent == null ? scale : Div(scale, m_Parent.lossyScale);
            }
            if (gameObject.activeInHierarchy)
            {
                EngineHost.Awaken(gameObject);
            }
        }

        public void DetachChildren()
        {
            foreach (Transform child in m_Children.ToArray())
            {
                child.SetParent(null, true);
            }
        }

        /// <summary>A child by name, or by a path such as "a/b".</summary>
        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in cur.m_Children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                cur = next;
            }
            return cur;
        }

        public void Rotate(Vector3 eulers)
        {
            m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        }
    }

    /// <summary>
    /// Layout values are kept as Unity keeps them: anchoredPosition is the pivot's place relative
    /// to the anchors on the parent's rect, and localPosition follows from it.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        Vector2 m_SizeDelta = new Vector2(100f, 100f);
        Vector2 m_AnchoredPosition;
        float m_Z;

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { m_AnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { m_AnchorMax = value; }
        }

        /// <summary>
        /// Read-only here, while Unity's RectTransform.pivot can also be set.
        /// </summary>
        public Vector2 pivot
        {
            get { return m_Pivot; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return m_AnchoredPosition; }
            set { m_AnchoredPosition = value; }
        }

        public Vector2 offsetMin
        {
            get { return new Vector2(m_AnchoredPosition.x - m_SizeDelta.x * m_Pivot.x, m_AnchoredPosition.y - m_SizeDelta.y * m_Pivot.y); }
            set
            {
                Vector2 cur = offsetMin;
                float dx = value.x - cur.x, dy = value.y - cur.y;
                m_SizeDelta = new Vector2(m_SizeDelta.x - dx, m_SizeDelta.y - dy);
                m_AnchoredPosition = new Vector2(m_AnchoredPosition.x + dx * (1 - m_Pivot.x), m_AnchoredPosition.y + dy * (1 - m_Pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get { return new Vector2(m_AnchoredPosition.x + m_SizeDelta.x * (1 - m_Pivot.x), m_AnchoredPosition.y + m_SizeDelta.y * (1 - m_Pivot.y)); }
            set
            {
                Vector2 cur = offsetMax;
                float dx = value.x - cur.x, dy = value.y - cur.y;
                m_SizeDelta = new Vector2(m_SizeDelta.x + dx, m_SizeDelta.y + dy);
                m_AnchoredPosition = new Vector2(m_AnchoredPosition.x + dx * m_Pivot.x, m_AnchoredPosition.y + dy * m_Pivot.y);
            }
        }

        /// <summary>sizeDelta plus the parent's size where the anchors stretch.</summary>
        public Rect rect
        {
            get
            {
                Vector2 ps = ParentSize();
                float w = m_SizeDelta.x + ps.x * (m_AnchorMax.x - m_AnchorMin.x);
                float h = m_SizeDelta.y + ps.y * (m_AnchorMax.y - m_AnchorMin.y);
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        Vector2 ParentSize()
        {
            RectTransform p = m_Parent as RectTransform;
            return p == null ? new Vector2(0, 0) : new Vector2(p.rect.width, p.rect.height);
        }

        // the anchor reference point in the parent's space
        Vector2 AnchorRef()
        {
            RectTransform p = m_Parent as RectTransform;
            if (p == null)
            {
                return new Vector2(0, 0);
            }
            Rect pr = p.rect;
            float ax = Mathf.Lerp(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x);
            float ay = Mathf.Lerp(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y);
            return new Vector2(pr.x + ax * pr.width, pr.y + ay * pr.height);
        }

        public override Vector3 localPosition
        {
            get
            {
                Vector2 r = AnchorRef();
                return new Vector3(r.x + m_AnchoredPosition.x, r.y + m_AnchoredPosition.y, m_Z);
            }
            set
            {
                Vector2 r = AnchorRef();
                m_AnchoredPosition = new Vector2(value.x - r.x, value.y - r.y);
                m_Z = value.z;
            }
        }

        internal void CopyLayoutTo(RectTransform dst)
        {
            dst.m_AnchorMin = m_AnchorMin;
            dst.m_AnchorMax = m_AnchorMax;
            dst.m_Pivot = m_Pivot;
            dst.m_SizeDelta = m_SizeDelta;
        }
    }
}
