/*
 * Turns this object about its local z axis in response to press, hold and release by touch or
 * mouse, then lets it coast after release. GameUpdate retries initAngle until an object named
 * base2 exists, then runs UpdateColumn. That method keeps a target angle, columnZ, clamped to
 * destinationAngle..90, and on release turns the last drag window into a speed for Decelerate.
 * Decelerate registers DecelerateColumn with TimerMgr under Ex_unRegist, and GameOnDestroy
 * unregisters that key. All movement goes through UpdateColumn(float), where rt eases toward the
 * target.
 */
using System;
using UnityEngine;
using melbeVo;

/// <summary>
/// Scroller.
/// </summary>
public class Scroller : SceneBasic
{

    #region 滚轮

    private GameObject base2;

    private bool scrollStart;
    private bool scrollStay;
    private bool scrollEnd;
    private bool scrolling;

    private float columnZ;
    private float zScroll;

    private float now;
    private float before;

    /// <summary>
    /// 当前角度
    /// </summary>
    public float rt;

    private float beforeSecond;

    private float pressY;
    private void initAngle()
    {
        // While base2 is missing the method returns early, so GameStart and GameUpdate keep
        // calling it.
        base2 = GameObject.Find("base2");
        if (base2 == null)
        {
            return;
        }

        foreach (Transform item in base2.GetComponentsInChildren<Transform>())
        {
            if (item.gameObject.GetComponent<Renderer>() != null)
            {
                string str = item.gameObject.GetComponent<Renderer>().sharedMaterial.shader.name;
                Shader s = Shader.Find(str);
                // The shared material's shader is swapped for the one Shader.Find returns for the
                // same name, so every renderer that shares that material is affected.
                item.gameObject.GetComponent<Renderer>().sharedMaterial.shader = s;
            }
        }

        // rt and columnZ both start at the current z angle, so the first Lerp does not jump.
        rt = transform.localRotation.eulerAngles.z;

        columnZ = transform.localRotation.eulerAngles.z;
    }

    private void UpdateColumn()
    {

        // When RayOverUI is true for these arguments the frame's input is skipped, and the start
        // and end flags keep their previous values.
        if (UGUItools.RayOverUI("login", "bind"))
        {
            return;
        }

        // Start and end last one frame each, while scrollStay holds until release.
        scrollStart = false;
        scrollEnd = false;

        if (Application.isMobilePlatform)
        {
            if (Input.touchCount > 0)
            {
                // On mobile only the first touch is read.
                Touch touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began)
                {
                    scrollStart = true;
                    pressY = now = Input.GetTouch(0).position.y;
                }

                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    scrollStay = true;
                    zScroll = Input.GetTouch(0).position.y;
                }

                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    scrollEnd = true;
                    scrollStay = false;
                    zScroll = Input.GetTouch(0).position.y;
                }
            }

        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                scrollStart = true;
                pressY = now = Input.mousePosition.y;
            }

            // A press made here keeps the drag going, and its position is followed each frame.
            if (Input.GetMouseButton(0) && (scrollStart == true || scrollStay == true))
            {
                scrollStay = true;
                zScroll = Input.mousePosition.y;
            }

            if (Input.GetMouseButtonUp(0))
            {
                scrollEnd = true;
                scrollStay = false;
                zScroll = Input.mousePosition.y;
            }
        }

        if (scrollStart)
        {
            // A new press makes its position the reference point and stamps the time.
            before = pressY;
            beforeSecond = Time.time;
            scrolling = true;
        }

        if (scrollStay)
        {
            // While a press is held, only the scroll wheel axis changes the target angle, and the
            // drag position is used just for the release speed.
            float scroller = Input.GetAxis("Mouse ScrollWheel");
            columnZ += scroller;
            columnZ = Mathf.Clamp(columnZ, destinationAngle, 90);
            UpdateColumn(columnZ);

            float timeT = Time.time;
            scrolling = true;
            // Every 0.3 s the reference point moves to the latest position, so the release speed
            // covers only the last window. For example, y going from 400 to 520 over 0.2 s gives
            // 600, which is scaled to 0.6.
            if (timeT - beforeSecond > 0.3f)
            {
                beforeSecond = timeT;
                before = zScroll;
            }
        }

        if (scrollEnd)
        {
            float timeT = Time.time;
            float t = timeT - beforeSecond;
            float offset = ((zScroll - before) / t);
            offset *= 0.001f;

            // Clearing scrolling lets DecelerateColumn move the column, and a new press sets it
            // again so DecelerateColumn returns without moving.
            scrolling = false;

            Decelerate(offset, timeT);
        }
    }

    private void Decelerate(float speed, float startTime)
    {
        TimeNode timeNode = new TimeNode();
        timeNode.v = speed;
        timeNode.nowTime = startTime;
        // dir has the opposite sign to the speed: a speed of 0.6 gives dir -1 and a deceleration
        // of -0.0006.
        timeNode.dir = timeNode.v > 0 ? -1 : 1;
        timeNode.deceleration = timeNode.dir * 0.0006f;
        TimerMgr.Register(EventsMgr.Ex_unRegist, 0.8f, null, () =>
        {
            DecelerateColumn(timeNode.v, timeNode.nowTime, timeNode.deceleration, timeNode.dir);
        }, null);
    }

    private class TimeNode
    {
        public float v;
        public float nowTime;
        public float deceleration;
        public float dir;
    }

    /// <summary>
    /// Lower bound for the target angle, with 90 as the upper bound in both clamps.
    /// </summary>
    public float destinationAngle = -187;

    void DecelerateColumn(float speed, float startTime, float deceleration, float dir)
    {
        if (scrolling)
        {
            return;
        }

        float now = Time.time;
        float t = now - startTime;

        // For a speed of 0.6, 0.5 s after release, with a deceleration of -0.0006: (0.6 - 0.0003)
        // * 0.1 ≈ 0.06 is added to the target.
        float x = speed + t * deceleration;
        x *= 0.1f; //速度

        columnZ += x;
        columnZ = Mathf.Clamp(columnZ, destinationAngle, 90);
        UpdateColumn(columnZ);
    }


    void UpdateColumn(float angle)
    {
        // Guards against the component or its transform being gone when a late timer callback
        // arrives.
        if (this == null || transform == null)
        {
            return;
        }
        // rt closes a deltaTime*10 share of the gap on each call, about one sixth at 60 fps, and
        // the x and y angles are kept.
        rt = Mathf.Lerp(rt, angle, Time.deltaTime * 10);
        transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles.x, transform.localRotation.eulerAngles.y, rt);
    }
    #endregion

    protected override void GameAwake()
    {
        initAngle();
    }

    protected override void GameStart()
    {
        if (base2 == null)
        {
            initAngle();
        }

        base.GameStart();
    }

    protected override void GameUpdate()
    {
        if (base2 == null)
        {
            initAngle();
        }

        base.GameUpdate();
        UpdateColumn();
    }

    protected override void GameOnDestroy()
    {
        // Removes the deceleration timer by the same key that Decelerate registered it under.
        TimerMgr.UnRegister(EventsMgr.Ex_unRegist);
    }
}
