// Stand-in for the Unity engine: time, console, input, screen, player prefs and layers. The
// values a player sets (input, screen, platform) are settable from the host side.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;

        public static float time
        {
            get { return (float)s_Time; }
        }

        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Write("", message);
        }

        public static void LogWarning(object message)
        {
            Write("[Warning] ", message);
        }

        public static void LogError(object message)
        {
            Write("[Error] ", message);
        }

        static void Write(string level, object message)
        {
            string line = level + message;
            EngineHost.Logs.Add(line);
            Console.WriteLine(line);
        }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Nothing is pressed until the host presses it. A press or release lasts one frame; a held
    /// button stays held until released.
    /// </summary>
    public static class Input
    {
        static readonly bool[] s_Down = new bool[3], s_Held = new bool[3], s_Up = new bool[3];
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition { get; set; }

        public static int touchCount
        {
            get { return s_Touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return s_Touches[index];
        }

        public static bool GetMouseButton(int button)
        {
            return s_Held[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return s_Down[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return s_Up[button];
        }

        public static float GetAxis(string axisName)
        {
            float value;
            return s_Axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        /// <summary>Host side: presses (true) or releases (false) a mouse button.</summary>
        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed)
            {
                s_Down[button] = !s_Held[button];
            }
            else
            {
                s_Up[button] = s_Held[button];
            }
            s_Held[button] = pressed;
        }

        /// <summary>Host side: the touches of the coming frames.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            s_Touches = touches;
        }

        /// <summary>Host side: an axis value, such as "Mouse ScrollWheel".</summary>
        public static void SetAxis(string axisName, float value)
        {
            s_Axes[axisName] = value;
        }

        internal static void EndFrame()
        {
            Array.Clear(s_Down, 0, 3);
            Array.Clear(s_Up, 0, 3);
        }

        internal static void Reset()
        {
            EndFrame();
            Array.Clear(s_Held, 0, 3);
            s_Axes.Clear();
            s_Touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public static class Application
    {
        public static bool isMobilePlatform { get; set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    /// <summary>Strings kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, string> s_Values = new Dictionary<string, string>();

        public static string GetString(string key)
        {
            string value;
            return s_Values.TryGetValue(key, out value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            s_Values[key] = value;
        }
    }

    /// <summary>
    /// Unity's built-in layer names; any other name gets the next free user layer from 8 on its
    /// first use and keeps it for the run.
    /// </summary>
    public struct LayerMask
    {
        static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
        };

        public static int NameToLayer(string layerName)
        {
            int layer;
            if (!s_Layers.TryGetValue(layerName, out layer))
            {
                layer = 8 + s_Layers.Count - 5;
                if (layer > 31)
                {
                    return -1;
                }
                s_Layers[layerName] = layer;
            }
            return layer;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
