/*
 * Marks its own GameObject in Awake, as soon as it is added.
 */
using UnityEngine;

/// <summary>
/// 切换场景时不销毁该对象
/// </summary>
public class DontRemove : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
