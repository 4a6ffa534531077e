// Stand-in for the Unity engine: asset bundles and WWW. A bundle is a zip file whose entries are
// its assets; the platform's bundle holds an entry "AssetBundleManifest", one line a bundle:
// "name: dependency1 dependency2".
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;

namespace UnityEngine
{
    public struct Hash128
    {
    }

    public sealed class AssetBundle : Object
    {
        ZipArchive m_Zip;

        AssetBundle()
        {
        }

        // null when the bytes are no zip
        internal static AssetBundle Open(byte[] bytes)
        {
            try
            {
                AssetBundle bundle = new AssetBundle();
                bundle.m_Zip = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read);
                return bundle;
            }
            catch (InvalidDataException)
            {
                return null;
            }
        }

        /// <summary>Done at once: a TextAsset, an AudioClip or an AssetBundleManifest, else null.</summary>
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            AssetBundleRequest request = new AssetBundleRequest();
            request.isDone = true;
            ZipArchiveEntry entry = Find(name);
            if (entry == null)
            {
                return request;
            }
            string text;
            using (StreamReader reader = new StreamReader(entry.Open()))
            {
                text = reader.ReadToEnd();
            }
            Object asset = null;
            if (type == typeof(TextAsset))
            {
                asset = new TextAsset(text);
            }
            else if (type == typeof(AudioClip))
            {
                asset = new AudioClip();
            }
            else if (type == typeof(AssetBundleManifest))
            {
                asset = new AssetBundleManifest(text);
            }
            if (asset != null)
            {
                asset.name = Path.GetFileNameWithoutExtension(entry.Name);
            }
            request.asset = asset;
            return request;
        }

        ZipArchiveEntry Find(string name)
        {
            if (m_Zip == null)
            {
                return null;
            }
            foreach (ZipArchiveEntry entry in m_Zip.Entries)
            {
                if (string.Equals(Path.GetFileNameWithoutExtension(entry.Name), name, StringComparison.OrdinalIgnoreCase))
                {
                    return entry;
                }
            }
            return null;
        }

        /// <summary>
        /// The argument is ignored, so assets already loaded stay usable, while Unity destroys them
        /// when it is true.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (m_Zip != null)
            {
                m_Zip.Dispose();
                m_Zip = null;
            }
        }
    }

    public sealed class AssetBundleManifest : Object
    {
        readonly List<string> m_Names = new List<string>();
        readonly Dictionary<string, string[]> m_Dependencies = new Dictionary<string, string[]>();

        internal AssetBundleManifest(string text)
        {
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                int colon = line.IndexOf(':');
                string bundle = colon < 0 ? line : line.Substring(0, colon).Trim();
                string deps = colon < 0 ? "" : line.Substring(colon + 1);
                m_Names.Add(bundle);
                m_Dependencies[bundle] = deps.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        public string[] GetAllAssetBundles()
        {
            return m_Names.ToArray();
        }

        public string[] GetAllAssetBundlesWithVariant()
        {
            return m_Names.FindAll(n => n.Contains(".")).ToArray();
        }

        public string[] GetAllDependencies(string assetBundleName)
        {
            string[] deps;
            return m_Dependencies.TryGetValue(assetBundleName, out deps) ? (string[])deps.Clone() : new string[0];
        }

        /// <summary>
        /// Always the default hash, while Unity returns the hash the manifest records for that
        /// bundle.
        /// </summary>
        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            return new Hash128();
        }
    }

    /// <summary>
    /// Reads a local path or a file:// URL, or GETs an http:// URL, when made; error is set when
    /// it can't be read.
    /// </summary>
    public class WWW : IDisposable
    {
        byte[] m_Bytes;
        AssetBundle m_Bundle;

        public WWW(string url)
        {
            this.url = url;
            try
            {
                if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
                {
                    using (HttpClient client = new HttpClient())
                    using (HttpResponseMessage response = client.Send(new HttpRequestMessage(HttpMethod.Get, url)))
                    {
                        if (!response.IsSuccessStatusCode)
                        {
                            error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                        else
                        {
                            MemoryStream ms = new MemoryStream();
                            response.Content.ReadAsStream().CopyTo(ms);
                            m_Bytes = ms.ToArray();
                        }
                    }
                }
                else
                {
                    string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
                    m_Bytes = File.ReadAllBytes(path);
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            isDone = true;
        }

        /// <summary>
        /// The hash is ignored and nothing is cached, so every call reads again, while Unity keeps
        /// bundles in its cache by hash.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash)
        {
            return new WWW(url);
        }

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (m_Bundle == null && m_Bytes != null)
                {
                    m_Bundle = AssetBundle.Open(m_Bytes);
                    m_Bytes = null;
                }
                return m_Bundle;
            }
        }

        public void Dispose()
        {
            m_Bytes = null;
        }
    }
}
