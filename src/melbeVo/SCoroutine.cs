using System.Collections;
using UnityEngine;

namespace melbeVo
{
    /// <summary>
    /// AssetBundleManager runs its routines on it.
    /// </summary>
    public class SCoroutine : MonoBehaviour
    {
        public Coroutine Begin(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }

        public void Stop(IEnumerator routine)
        {
            StopCoroutine(routine);
        }
    }
}
