/*
 * Base for bundle loads that a coroutine can wait on by yielding it: MoveNext reports true until
 * the subclass's IsDone returns true, and Current is always null. The fields hold the bundle,
 * asset and level names and the Unity requests for the load.
 */
using System.Collections;
using UnityEngine;

namespace AssetBundles
{
    /// <summary>
    /// Base of the bundle operations; a coroutine waits on it until IsDone.
    /// </summary>
    public abstract class AssetBundleOP : IEnumerator
    {
        public string m_AssetBundleName;
        public string m_AssetName;
        public string m_LevelName;
        public AssetBundleRequest m_abRequest;
        public AsyncOperation m_levlRequest;

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return !IsDone();
        }

        public void Reset()
        {
        }

        public abstract bool Update();

        public abstract bool IsDone();

        /// <summary>
        /// Gives null until m_abRequest is set and reports done, and also when the loaded asset is
        /// not a T, because the cast uses as.
        /// </summary>
        public virtual T GetAsset<T>() where T : UnityEngine.Object
        {
            if (m_abRequest != null && m_abRequest.isDone)
            {
                return m_abRequest.asset as T;
            }
            return null;
        }
    }
}
