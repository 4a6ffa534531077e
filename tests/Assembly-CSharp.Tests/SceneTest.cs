using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test starts from a clear scene holding a GameMain object, as the first scene does.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        protected readonly GameObject main;

        protected SceneTest()
        {
            EngineHost.Reset();
            ResetStatics();
            main = new GameObject("GameMain");
            main.AddComponent<GameMain>();
        }

        public void Dispose()
        {
            EngineHost.Reset();
        }

        /// <summary>Runs frames of dt until that much time has passed.</summary>
        protected static void Run(float seconds, float dt = 0.02f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += dt)
            {
                EngineHost.Frame(dt);
            }
        }

        protected static bool Logged(string part)
        {
            return EngineHost.Logs.Exists(l => l.Contains(part));
        }

        static List<KeyValuePair<FieldInfo, object>> s_firstValues;

        // The scripts keep their state in statics: set them back to their first values, fresh
        // collections and objects in place of the first ones.
        static void ResetStatics()
        {
            if (s_firstValues == null)
            {
                s_firstValues = new List<KeyValuePair<FieldInfo, object>>();
                foreach (Type t in typeof(GameMain).Assembly.GetTypes())
                {
                    if (t.IsGenericTypeDefinition || t.Name.Contains("<"))
                    {
                        continue;
                    }
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsLiteral && !f.IsInitOnly)
                        {
                            s_firstValues.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
                        }
                    }
                }
            }
            foreach (KeyValuePair<FieldInfo, object> first in s_firstValues)
            {
                object v = first.Value;
                if (v is Array)
                {
                    v = ((Array)v).Clone();
                }
                else if (v != null && (v.GetType().Assembly == typeof(GameMain).Assembly || v.GetType().Namespace == "System.Collections.Generic"))
                {
                    v = Activator.CreateInstance(v.GetType(), true);
                }
                first.Key.SetValue(null, v);
            }
        }
    }
}
