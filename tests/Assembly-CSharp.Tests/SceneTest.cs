using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using AssetBundles;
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

        string m_dir;

        public void Dispose()
        {
            EngineHost.Reset();
            if (m_dir != null)
            {
                Directory.Delete(m_dir, true);
            }
        }

        /// <summary>A folder of this test's own, deleted after it.</summary>
        protected string Dir
        {
            get { return m_dir ?? (m_dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName); }
        }

        /// <summary>Writes a bundle under Dir: a zip of entries given as name, text pairs.</summary>
        protected string WriteBundle(string path, params string[] entries)
        {
            string file = Path.Combine(Dir, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (ZipArchive zip = ZipFile.Open(file, ZipArchiveMode.Create))
            {
                for (int i = 0; i < entries.Length; i += 2)
                {
                    using (StreamWriter w = new StreamWriter(zip.CreateEntry(entries[i]).Open()))
                    {
                        w.Write(entries[i + 1]);
                    }
                }
            }
            return file;
        }

        /// <summary>
        /// Starts the bundle manager from the local folder Dir/platform, whose manifest bundle lists
        /// the given lines ("name: dependencies"), and runs frames until the manifest is read.
        /// </summary>
        protected void StartLocalBundles(string platform, params string[] manifestLines)
        {
            WriteBundle(platform + "/" + platform, "AssetBundleManifest", string.Join("\n", manifestLines));
            AssetBundleManager.setNative(true);
            AssetBundleManager.m_getStreamingAssetPath = Dir;
            AssetBundleManager.StartCoroutine(AssetBundleManager.InitManager(platform), "");
            Run(0.1f);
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
