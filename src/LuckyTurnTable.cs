/*
 * Spins a wheel found by name and stops it at a chosen or random slot. StartTurn only records the
 * result and a request flag; Update then sets the target two full turns past that slot, rotates
 * with a decaying acceleration and eases into the target near the end. After about four seconds of
 * frame time it reports the result once through callOutResult.
 */
using UnityEngine;
using System;
using Tool;
using melbeVo;
/// <summary>
/// 转盘规则
/// </summary>
public class LuckyTurnTable : MonoBehaviour
{
    /// <summary>
    /// 10 slots give slotAngle = 36 degrees.
    /// </summary>
    int slotCount = 10;
    float slotAngle;
    int circleCount = 2;
    Transform wheel;
    float eulerAngle;
    float endAngle;
    bool doAnimation;
    float speedTime = 4;
    float speed = 10;
    float acc = 20;
    int resultEndID;
    bool mTurnRequested;
    public CallFn<int> callOutResult;

    void Start()
    {
        // Integer division: 360 / 10 gives 36.
        slotAngle = 360 / slotCount;
        wheel = GameObject.Find("lhbg_2046").transform;
    }
    /// <summary>
    /// 转动转盘,到结果指定的格子
    /// </summary>
    /// <param name="resultID"></param>
    public void StartTurn(int resultID = -1)
    {
        // Requests made during a spin are ignored.
        if (doAnimation)
        {
            return;
        }
        if (resultID == -1)
        {
            // Random.Range(0f, 1f) can return 1, so this gives 0 to 7, and 8 only at exactly 1.
            this.resultEndID = (int)Math.Floor(8.0 * UnityEngine.Random.Range(0f, 1f));
        }
        else
        {
            this.resultEndID = resultID;
        }
        mTurnRequested = true;
    }
    /// <summary>
    /// 动画结束后复位
    /// </summary>
    public void Reset()
    {
        wheel.rotation = Quaternion.Euler(wheel.eulerAngles.x, wheel.eulerAngles.y, 0);
    }

    void Update()
    {
        if (mTurnRequested)
        {
            if (!this.doAnimation)
            {
                mTurnRequested = false;
                // Result 3 with two circles gives 3 * 36 + 720 = 828 degrees.
                this.eulerAngle = this.slotAngle * this.resultEndID + 360 * this.circleCount;// 最终角度;
                this.endAngle = this.eulerAngle;
                this.doAnimation = true;
                // Every spin restarts at speed 100 and acceleration 50.
                this.speed = 100;
                acc = 50;
            }
        }

        if (this.doAnimation)
        {
            // Wheel angle relative to the target within one turn; the ease-in applies only when
            // this is between 0 and three slots (108 degrees).
            float nowangle = wheel.eulerAngles.z - (this.eulerAngle % 360);
            // acc decays toward 5, so the rotation slows frame by frame.
            acc = Mathf.Lerp(acc, 5, Time.deltaTime * 2);
            if (speedTime < 1.3f && nowangle < this.slotAngle * 3 && nowangle > 0)
            {
                wheel.rotation = Quaternion.Lerp(wheel.rotation, Quaternion.Euler(wheel.eulerAngles.x, wheel.eulerAngles.y, this.eulerAngle), Time.deltaTime * acc * 1f);
            }
            else if (speedTime < 2f)
            {
                wheel.Rotate(Vector3.back * this.speed * Time.deltaTime * acc);
            }
            else
            {
                wheel.Rotate(Vector3.back * this.speed * Time.deltaTime * acc);
            }
            // speedTime starts at 4, so a spin lasts about four seconds of frame time.
            this.speedTime -= Time.deltaTime;
            this.eulerAngle -= this.speed * Time.deltaTime * 1.2f;

            if (this.speedTime < 0)
            {
                // Restores the timer for the next spin; the callback is cleared so it fires once
                // and must be set again before each spin.
                this.speedTime = 4;
                this.doAnimation = false;
                if (callOutResult != null)
                {
                    callOutResult(this.resultEndID);
                    callOutResult = null;
                }
            }
        }
    }
}
