using UnityEngine;
using melbeVo;
using AssetBundles;

/// <summary>
/// The start: the first scene holds it; it keeps the framework's per-frame work running.
/// </summary>
public class GameMain : MonoBehaviour
{
    void Awake()
    {
        gameObject.AddComponent<DontRemove>();
        AssetBundleManager.setCoroutine(gameObject.AddComponent<SCoroutine>());
    }

    void Update()
    {
        TimerMgr.Update();
        FrameAction.Update();
        AssetBundleManager.Updated();
    }
}
