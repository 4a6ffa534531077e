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
    /// 10 slots give angleerr = 36 degrees.
    /// </summary>
    int num = 10;
    float angleerr;
    int circleCount = 2;
    Transform gameObj;
    float eulerAngle;
    float endAngle;
    bool doAnimateion;
    float speedTime = 4;
    float speed = 10;
    float acc = 20;
    int resultEndID;
    bool mToogle2;
    public CallFn<int> callOutResult;

    void Start()
    {
        angleerr = 360 / num;
        // A scene object named lhbg_2046 must exist, or this throws.
        gameObj = GameObject.Find("lhbg_2046").transform;
    }
    /// <summary>
    /// 转动转盘,到结果指定的格子
    /// </summary>
    /// <param name="resultID"></param>
    public void StartTurn(int resultID = -1)
    {
        // Calls made while the wheel is spinning are ignored.
        if (doAnimateion)
        {
            return;
        }
        if (resultID == -1)
        {
            // The float Range includes 1, so this gives 0 to 7, or 8 when it returns exactly 1.
            this.resultEndID = (int)Math.Floor(8.0 * UnityEngine.Random.Range(0f, 1f));
        }
        else
        {
            this.resultEndID = resultID;
        }
        // The spin begins on the next Update. Several calls in one frame keep the last
        // resultEndID.
        mToogle2 = true;
    }
    /// <summary>
    /// 动画结束后复位
    /// </summary>
    public void Reset()
    {
        gameObj.rotation = Quaternion.Euler(gameObj.eulerAngles.x, gameObj.eulerAngles.y, 0);
    }

    void Update()
    {
        if (mToogle2)
        {
            if (!this.doAnimateion)
            {
                mToogle2 = false;
                // Slot 3 gives 3 * 36 + 720 = 828 degrees.
                this.eulerAngle = this.angleerr * (float)this.resultEndID + 360 * this.circleCount;// 最终角度;
                this.endAngle = this.eulerAngle;
                this.doAnimateion = true;
                this.speed = 100;
                acc = 50;
            }
        }

        if (this.doAnimateion)
        {
            float nowangle = gameObj.eulerAngles.z - (this.eulerAngle % 360);
            acc = Mathf.Lerp(acc, 5, Time.deltaTime * 2);
            // After about 2.7 s, and once within three slots of the target, the wheel eases onto
            // the target. Before that it spins at a rate scaled by the decaying acc.
            if (speedTime < 1.3f && nowangle < this.angleerr * 3 && nowangle > 0)
            {
                gameObj.rotation = Quaternion.Lerp(gameObj.rotation, Quaternion.Euler(gameObj.eulerAngles.x, gameObj.eulerAngles.y, this.eulerAngle), Time.deltaTime * acc * 1f);
            }
            else if (speedTime < 2f)
            {
                gameObj.Rotate(Vector3.back * this.speed * Time.deltaTime * acc);
            }
            else
            {
                gameObj.Rotate(Vector3.back * this.speed * Time.deltaTime * acc);
            }
            this.speedTime -= Time.deltaTime;
            this.eulerAngle -= this.speed * Time.deltaTime * 1.2f;

            if (this.speedTime < 0)
            {
                // Each spin lasts 4 s. The callback fires once and is then cleared, so it must be
                // set again for every spin.
                this.speedTime = 4;
                this.doAnimateion = false;
                if (callOutResult != null)
                {
                    callOutResult(this.resultEndID);
                    callOutResult = null;
                }
            }
        }
    }
}
