// Stand-in for the Unity engine: the host side that Unity's player loop stands for.
// EngineHost is not a Unity member: a test or the example calls Frame to run one frame and
// Reset to clear the scene and the engine's static state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<AsyncOperation> s_PendingLoads = new List<AsyncOperation>();
        static readonly Dictionary<string, MethodInfo> s_Messages = new Dictionary<string, MethodInfo>();
        internal static int s_Frame;

        /// <summary>Every message written to the console, errors prefixed "[Error] ".</summary>
        public static readonly List<string> Logs = new List<string>();

        /// <summary>The scenes loaded, in order; a single-mode load replaces them.</summary>
        public static readonly List<string> LoadedScenes = new List<string>();

        /// <summary>Runs one frame of the player loop with the given deltaTime.</summary>
        public static void Frame(float deltaTime)
        {
            s_Frame++;
            Time.deltaTime = deltaTime;
            Time.s_Time += deltaTime;
            FinishSceneLoads();
            // Only Awake, Start, Update and OnDestroy are ever sent by this host. The OnEnable,
            // OnDisable, LateUpdate and FixedUpdate messages that Unity calls never run here.
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.m_Started && mb.m_Awoken && mb && mb.isActiveAndEnabled)
                {
                    mb.m_Started = true;
                    Send(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.m_Started && mb && mb.isActiveAndEnabled)
                {
                    Send(mb, "Update");
                }
            }
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                co.Tick();
            }
            s_Coroutines.RemoveAll(co => co.m_Finished);
            while (s_PendingDestroy.Count > 0)
            {
                Object[] list = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object obj in list)
                {
                    DestroyNow(obj);
                }
            }
            Input.EndFrame();
        }

        /// <summary>Clears the scene and the engine's static state.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                }
            }
            s_Objects.Clear();
            s_PendingDestroy.Clear();
            s_Coroutines.Clear();
            s_PendingLoads.Clear();
            s_Frame = 0;
            Logs.Clear();
            LoadedScenes.Clear();
            Time.s_Time = 0;
            Time.deltaTime = 0;
            Input.Reset();
            Screen.width = 1280;
            Screen.height = 720;
            Application.isMobilePlatform = false;
            PlayerPrefs.s_Values.Clear();
            Resources.Reset();
            LightmapSettings.lightmaps = new LightmapData[0];
            UnityEngine.EventSystems.EventSystem.current = null;
        }

        /// <summary>Puts an object where Resources.Load finds it; a GameObject leaves the scene, as a prefab.</summary>
        public static void SetResource(string path, Object asset)
        {
            if (asset is GameObject)
            {
                MarkAsset(((GameObject)asset).transform);
            }
            Resources.s_Assets[path] = asset;
        }

        static void MarkAsset(Transform t)
        {
            t.gameObject.m_IsAsset = true;
            foreach (Transform child in t.m_Children)
            {
                MarkAsset(child);
            }
        }

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
        }

        internal static List<GameObject> SceneObjects()
        {
            return s_Objects.FindAll(go => !go.m_IsAsset && !go.m_Destroyed);
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
            {
                foreach (Component c in go.m_Components)
                {
                    if (c is MonoBehaviour)
                    {
                        list.Add((MonoBehaviour)c);
                    }
                }
            }
            return list;
        }

        internal static void Awake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake");
            }
        }

        /// <summary>Awake for every behaviour under go that has not had it.</summary>
        internal static void Awaken(GameObject go)
        {
            if (go.m_IsAsset)
            {
                return;
            }
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>())
            {
                Awake(mb);
            }
        }

        // Messages are found by name through the base classes, parameterless overload only.
        static void Send(MonoBehaviour mb, string message)
        {
            string key = mb.GetType().FullName + "." + message;
            MethodInfo method;
            if (!s_Messages.TryGetValue(key, out method))
            {
                for (Type t = mb.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                s_Messages[key] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                // A message declared to return IEnumerator, such as an IEnumerator Start, has its
                // result dropped here, so its body never runs. Unity runs such a Start as a
                // coroutine.
                method.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!s_PendingDestroy.Contains(obj))
            {
                s_PendingDestroy.Add(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            // Destroying a Transform does nothing here and logs nothing, since neither branch
            // below takes it. Unity refuses it and logs an error saying to destroy the GameObject
            // instead.
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                List<Component> all = new List<Component>();
                Collect(go, all);
                foreach (Component c in all)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.m_Awoken)
                    {
                        Send(mb, "OnDestroy");
                    }
                }
                foreach (Component c in all)
                {
                    c.m_Destroyed = true;
                    c.gameObject.m_Destroyed = true;
                }
                if (go.transform.m_Parent != null)
                {
                    go.transform.m_Parent.m_Children.Remove(go.transform);
                }
                s_Objects.RemoveAll(o => o.m_Destroyed);
            }
            else if (comp != null && !(comp is Transform))
            {
                MonoBehaviour mb = comp as MonoBehaviour;
                if (mb != null && mb.m_Awoken)
                {
                    Send(mb, "OnDestroy");
                }
                comp.gameObject.m_Components.Remove(comp);
                comp.m_Destroyed = true;
            }
        }

        static void Collect(GameObject go, List<Component> all)
        {
            all.AddRange(go.m_Components);
            foreach (Transform child in go.transform.m_Children)
            {
                Collect(child.gameObject, all);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("StartCoroutine: " + owner.name + " is inactive");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            s_Coroutines.Add(co);
            co.Step();
            return co;
        }

        /// <summary>Stops the routine started with that enumerator, or all of the owner's when null.</summary>
        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in s_Coroutines)
            {
                if (co.m_Owner == owner && (routine == null || co.m_Routine == routine))
                {
                    co.m_Finished = true;
                }
            }
        }

        internal static AsyncOperation LoadScene(string sceneName, bool additive)
        {
            // Any scene name is accepted here. For a scene that is not in the build, Unity logs an
            // error and returns null.
            AsyncOperation op = new AsyncOperation();
            op.m_SceneName = sceneName;
            op.m_Additive = additive;
            s_PendingLoads.Add(op);
            return op;
        }

        // A scene load is done on the next frame; a single-mode load drops every root object not
        // kept by DontDestroyOnLoad. Scenes have no content here.
        static void FinishSceneLoads()
        {
            foreach (AsyncOperation op in s_PendingLoads.ToArray())
            {
                if (!op.m_Additive)
                {
                    foreach (GameObject go in SceneObjects())
                    {
                        if (go.transform.m_Parent == null && !go.m_KeepOnLoad)
                        {
                            DestroyNow(go);
                        }
                    }
                    LoadedScenes.Clear();
                }
                LoadedScenes.Add(op.m_SceneName);
                op.isDone = true;
            }
            s_PendingLoads.Clear();
        }
    }
}
