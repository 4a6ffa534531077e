// Stand-in for the Unity engine: GameObject, the holder of components in the scene.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active = true;
        internal bool m_KeepOnLoad;
        // A prefab handed to Resources by the host: not in the scene.
        internal bool m_IsAsset;
        Transform m_Transform;

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            Attach(m_Transform);
            EngineHost.Register(this);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        /// <summary>
        /// Any int is stored here. Unity's layer setter only takes 0 to 31 and logs an error for
        /// other values.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return m_Active; }
        }

        /// <summary>
        /// This is internal in this stub, so scripts cannot read it. In Unity, activeInHierarchy is
        /// public.
        /// </summary>
        internal bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    if (!t.gameObject.m_Active)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value)
            {
                return;
            }
            m_Active = value;
            if (value && activeInHierarchy)
            {
                EngineHost.Awaken(this);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        /// <summary>This object and its active descendants, inactive ones left out.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> result = new List<T>();
            if (activeInHierarchy)
            {
                Collect(this, result);
            }
            return result.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> result)
        {
            foreach (Component c in go.m_Components)
            {
                if (c is T)
                {
                    result.Add((T)(object)c);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                if (child.gameObject.m_Active)
                {
                    Collect(child.gameObject, result);
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform))
                {
                    UseRectTransform();
                }
                return m_Transform;
            }
            // RequireComponent and DisallowMultipleComponent are not checked here, so no required
            // component is added and a second copy is allowed, unlike in Unity.
            Component c = (Component)Activator.CreateInstance(type, true);
            if (c.needsRectTransform)
            {
                UseRectTransform();
            }
            Attach(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && activeInHierarchy && !m_IsAsset)
            {
                EngineHost.Awake(mb);
            }
            return c;
        }

        void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        /// <summary>UI components swap the Transform for a RectTransform, as Unity does.</summary>
        internal void UseRectTransform()
        {
            if (m_Transform is RectTransform)
            {
                return;
            }
            Transform old = m_Transform;
            RectTransform rt = new RectTransform();
            rt.m_GameObject = this;
            rt.m_Children = old.m_Children;
            foreach (Transform child in rt.m_Children)
            {
                child.m_Parent = rt;
            }
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            }
            rt.localPosition = old.localPosition;
            rt.localRotation = old.localRotation;
            rt.localScale = old.localScale;
            m_Components[m_Components.IndexOf(old)] = rt;
            old.m_Destroyed = true;
            m_Transform = rt;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                // A name containing "/" is not followed down the hierarchy as a path, as Unity's
                // Find does. It matches only an object whose own name is that whole string.
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        internal GameObject CloneTree()
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(this, null, map);
            copy.name = name + "(Clone)";
            foreach (Object o in map.Values)
            {
                if (o is Component && !(o is Transform))
                {
                    RemapReferences(o, map);
                }
            }
            if (copy.activeInHierarchy)
            {
                EngineHost.Awaken(copy);
            }
            return copy;
        }

        static GameObject CopyHierarchy(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name);
            dst.m_Active = src.m_Active;
            dst.layer = src.layer;
            map[src] = dst;
            if (src.m_Transform is RectTransform)
            {
                dst.UseRectTransform();
                ((RectTransform)src.m_Transform).CopyLayoutTo((RectTransform)dst.m_Transform);
            }
            dst.m_Transform.SetParent(parent, false);
            dst.m_Transform.localPosition = src.m_Transform.localPosition;
            dst.m_Transform.localRotation = src.m_Transform.localRotation;
            dst.m_Transform.localScale = src.m_Transform.localScale;
            map[src.m_Transform] = dst.m_Transform;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform)
                {
                    continue;
                }
                // field-by-field copy attached to the copy
                Component cc = (Component)c.CopyFields();
                cc.m_GameObject = dst;
                MonoBehaviour mb = cc as MonoBehaviour;
                if (mb != null)
                {
                    mb.m_Awoken = false;
                    mb.m_Started = false;
                }
                dst.m_Components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                CopyHierarchy(child.gameObject, dst.m_Transform, map);
            }
            return dst;
        }

        // References into the copied hierarchy point at the copies, as Unity's Instantiate does.
        static void RemapReferences(Object copy, Dictionary<Object, Object> map)
        {
            for (Type t = copy.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(copy, Remap(f.GetValue(copy), map));
                }
            }
        }

        // The value with its Objects repointed, also inside arrays and struct values.
        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object mapped;
            if (value is Object && map.TryGetValue((Object)value, out mapped))
            {
                return mapped;
            }
            // References held in a List<T> field are not walked, so they stay as copied and are
            // not repointed. Unity's Instantiate also repoints references inside serialized lists.
            if (value is Array && (typeof(Object).IsAssignableFrom(value.GetType().GetElementType()) || IsStruct(value.GetType().GetElementType())))
            {
                Array arr = (Array)((Array)value).Clone();
                for (int i = 0; i < arr.Length; i++)
                {
                    arr.SetValue(Remap(arr.GetValue(i), map), i);
                }
                return arr;
            }
            if (value != null && IsStruct(value.GetType()))
            {
                // the boxed copy takes the repointed fields
                foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    f.SetValue(value, Remap(f.GetValue(value), map));
                }
            }
            return value;
        }

        static bool IsStruct(Type t)
        {
            return t.IsValueType && !t.IsPrimitive && !t.IsEnum;
        }
    }
}
