/*
 * Plays a frame-by-frame sprite animation on this object's Image. Ini loads sprites from Resources
 * by path, and Start(time, names, loop) or SwitchAnimation raises playtoogle. Update turns that
 * flag into one run of the StartAnimateion coroutine, which shows one sprite every speed seconds.
 * Stop sets isStoping so the loop ends, and DestoryAnimation clears the frames and hides the
 * Image.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class AnimationClass : MonoBehaviour
{
    //当前播放的图片数组
    public Sprite[] m_spr;
    //当前图片序列帧数目
    public int count = 0;
    //序列帧要替换的图片
    Image image;
    //控制播放的变量
    public bool playtoogle;
    //图片播放速率
    public float speed;
    //是否循环播放
    public bool isloop;
    //是否正在播放
    public bool isplaying;
    //是否终止
    public bool isStoping;
    //当前动画播放帧数
    public int index;
    /// <summary>
    /// 每次切换动画时,会取消上一次的协程播放。
    /// </summary>
    public bool switchAni;

    void Start()
    {
        // The public methods below dereference image, so they need this Start to have run first;
        // an existing Image is reused, otherwise one is added.
        image = this.GetComponent<Image>();
        if (image == null)
        {
            image = this.gameObject.AddComponent<Image>();
        }
    }

    void Update()
    {
        // The coroutine starts here, so a request from Start(time, ...) or SwitchAnimation takes
        // effect on the next frame; clearing the flag keeps it from starting again every frame.
        if (playtoogle)
        {
            StartCoroutine(StartAnimateion());
            playtoogle = false;
        }
    }
    /// <summary>
    /// 序列帧更新协成
    /// </summary>
    /// <returns></returns>
    public IEnumerator StartAnimateion()
    {
        // Looping wraps index with modulo (count 4 goes 3 to 0), so the loop runs until isStoping;
        // without looping index climbs to count and the loop ends after the last frame's wait.
        while (index < count && !isStoping)
        {
            if (isloop)
            {
                image.sprite = this.m_spr[index];
                index = (index + 1) % count;
                yield return new WaitForSeconds(speed);
            }
            else
            {
                image.sprite = this.m_spr[index];
                index = index + 1;
                yield return new WaitForSeconds(speed);
                Debug.Log(index);
            }
        }
        isplaying = false;
        StopCoroutine(StartAnimateion());
    }
    /// <summary>
    /// 启动一个序列帧动画,默认使用第一个动画
    /// </summary>
    ///时间偏移
    ///要加载的序列帧的名字
    public void Start(float time, System.String[] name, bool m_isloop)
    {
        // Calls while isplaying is true are ignored; sprites are loaded only when none are loaded,
        // otherwise a stopped animation resumes at its index or playback restarts at frame 0.
        if (!isplaying)
        {
            image.enabled = true;
            if (index >= count && count == 0)
            {
                isStoping = false;
                Ini(time, name, m_isloop);
            }
            else if (isStoping)
            {
                isStoping = false;
            }
            else
            {
                index = 0;
            }
            isplaying = true;
            playtoogle = true;
        }

    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="m_speed"></param>
    /// <param name="arr"></param>
    /// <param name="m_loop"></param>
    public void Ini(float m_speed, string[] arr, bool m_loop)
    {
        // Replaces the whole frame array; a path Resources.Load cannot find leaves a null entry.
        m_spr = new Sprite[arr.Length];
        Debug.Log(arr.Length);
        count = arr.Length;
        for (int i = 0; i < arr.Length; i++)
        {
            m_spr[i] = Resources.Load<Sprite>(arr[i]);
            Debug.Log(arr.Length);
        }
        speed = m_speed;
        isloop = m_loop;
        index = 0;
    }

    /// <summary>
    /// 启动另一个动画
    /// </summary>
    /// <param name="m_speed"></param>
    /// <param name="name"></param>
    /// <param name="m_isloop"></param>
    public void SwitchAnimation(float m_speed, System.String[] name, bool m_isloop)
    {
        // Stops the running frame coroutine first, so the old loop does not keep writing sprites
        // while the new one starts.
        StopAllCoroutines();
        Ini(m_speed, name, m_isloop);
        isplaying = true;
        isStoping = false;
        playtoogle = true;
    }

    /// <summary>
    /// 暂停播放
    /// </summary>
    public void Stop()
    {
        // Only raises the flag; the coroutine leaves after its current wait, and index is kept so
        // Start(time, ...) can resume from it.
        isStoping = true;
    }

    /// <summary>
    /// 销毁数据
    /// </summary>
    public void DestoryAnimation()
    {
        StopAllCoroutines();
        for (int i = 0; i < count; i++)
        {
            m_spr[i] = null;
        }
        // With count at 0, the next Start(time, ...) call reloads sprites through Ini.
        count = 0;
        index = 0;
        isplaying = false;
        image.enabled = false;
    }
}
