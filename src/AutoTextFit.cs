/*
 * Drives a message popup built on AutoTextFitBase. UpdateMSG stores the box type, fixed-size flag
 * and an end callback, sets the text offsets and hands the content to setWords with two callbacks.
 * The first places title, close and buttons relative to msgBox; the second reveals the buttons
 * and, for the small type 0 box, starts timers that run the end callback and then hide the parent.
 */
using melbeVo;
using UnityEngine;
using System;
using Tool;
using internalPack;

/// <summary>
/// 弹窗界面
/// </summary>
public class AutoTextFit : AutoTextFitBase
{
    public RectTransform confirmBtn;
    public RectTransform cancleBtn;
    /// <summary>
    /// 故事情节的标题
    /// </summary>
    public RectTransform title;
    public RectTransform close;
    private RectTransform msgBox = null;
    private RectTransform parent;
    private TimerLogic msgHideTimer;
    private Action endCall;
    private int tempMsgBoxType;
    private bool tempfixeable;

    /// <summary>
    /// tempMsgBoxType and tempfixeable are set only by UpdateMSG, so a titled box looks up its
    /// grandparent and msgBox only if UpdateMSG ran before Start; otherwise the default 0 picks the
    /// direct parent.
    /// </summary>
    void Start()
    {
        if (tempMsgBoxType == 0)
        {
            parent = gameObject.transform.parent.GetComponent<RectTransform>();
        }
        else
        {
            //如果该节点的父节点上父节点用该预设制成
            parent = gameObject.transform.parent.parent.GetComponent<RectTransform>();
            if (parent != null)
            {
                msgBox = gameObject.transform.parent.parent.Find("msgBox_big").GetComponent<RectTransform>();
            }
            //如果该界面用高亮做过预设显示
            if (msgBox != null && !tempfixeable)
            {
                // A titled box that is not fixed starts from 480 by 320.
                msgBox.sizeDelta = new Vector2(480f, 320f);
            }
        }
        speed = 0.98f;
        if (confirmBtn != null)
        {
            // Buttons stay hidden until the second setWords callback shows them.
            confirmBtn.gameObject.SetActive(false);
        }
        if (cancleBtn != null)
        {
            cancleBtn.gameObject.SetActive(false);
        }
        if (labels != null)
        {
            labels.text = "";
            setSize(labels.text, false, tempfixeable);
        }
    }
    /// <summary>
    /// 简易显示弹窗的自动隐藏管理器
    /// </summary>
    private void simpleMsgBoxAutoHideDaemon()
    {
        // The random suffix gives each registration its own name; the previous timer is passed
        // along, and display is the callback registered with 1.
        msgHideTimer = TimerMgr.Register("random_simpMsgHideDeamon" + UnityEngine.Random.Range(0f, 1f), 1, display, null, this.msgHideTimer);
    }
    /// <summary>
    /// 复原弹窗
    /// </summary>
    public void reset()
    {
        // Undoes a fade on the label and the parent Image; parent must already be set by Start.
        labels.CrossFadeAlpha(1f, 0.3f, false);
        parent.GetComponent<UnityEngine.UI.Image>().CrossFadeAlpha(1f, 0.3f, false);
    }

    /// <summary>
    /// 更新弹窗信息
    /// </summary>
    /// <param name="content"></param>
    /// <param name="msgType"> 小弹窗类型为0,标题栏弹窗类型为1</param>
    /// <param name="typeEffect"></param>
    /// <param name="fixeable"></param>
    /// <param name="endCall"></param>
    public void UpdateMSG(string content, int msgType, bool typeEffect = true, bool fixeable = false, Action endCall = null)
    {
        this.endCall = endCall;
        this.tempMsgBoxType = msgType;
        this.tempfixeable = fixeable;
        // Offsets are stored for the base class before setWords is called; type 0 gets one entry,
        // type 1 two.
        if (msgType == 0)
        {
            this.offsetVect = new Vector2[] {
                new Vector2 (0, 50),
            };
        }
        else
        {
            this.offsetVect = new Vector2[] {
            new Vector2 (20, 140),
            new Vector2 (50, 320),
        };
        }
        this.setWords(content, delegate
        {
            // Only a titled box has msgBox to place its parts from; a small box's buttons are not moved.
            if (!fixeable && this.msgBox != null)
            {
                //适配标题栏
                if (this.title != null)
                {
                    // Places the title below the box's top edge by 0.8 of its own height: a
                    // 320-high box and a 40-high title give y = 160 - 32 = 128.
                    this.title.anchoredPosition = new Vector2(this.title.anchoredPosition.x, this.msgBox.rect.height * 1 * 0.5f - this.title.sizeDelta.y * 0.8f);
                }
                //适配关闭
                if (this.close != null)
                {
                    // Pins the close button near the top-right corner: a 480-wide box and a
                    // 60-wide button give x = 240 - 18 = 222.
                    this.close.anchoredPosition = new Vector2(this.msgBox.rect.width * 0.5f - this.close.sizeDelta.x * 0.3f, this.msgBox.rect.height * 1 * 0.5f - this.close.sizeDelta.y * 0.3f);
                }
                //适配确认按钮
                if (this.confirmBtn != null)
                {
                    // Only y changes: the button sits above the bottom edge by 0.8 of its height,
                    // and its x is kept.
                    this.confirmBtn.anchoredPosition = new Vector2(this.confirmBtn.anchoredPosition.x, this.msgBox.rect.height * -1 * 0.5f + this.confirmBtn.sizeDelta.y * 0.8f);
                }
                //适配取消按钮
                if (this.cancleBtn != null)
                {
                    this.cancleBtn.anchoredPosition = new Vector2(this.cancleBtn.anchoredPosition.x, this.msgBox.rect.height * -1 * 0.5f + this.cancleBtn.sizeDelta.y * 0.8f);
                }
            }
        }, delegate
        {
            if (msgType == 0)
            {
                simpleMsgBoxAutoHideDaemon();
            }
            //显示确认按钮
            if (this.confirmBtn != null)
            {
                this.confirmBtn.gameObject.SetActive(true);
            }

            //显示取消按钮
            if (this.cancleBtn != null)
            {
                this.cancleBtn.gameObject.SetActive(true);
            }
        }, typeEffect, fixeable);
        // Shows the parent again in case a previous display timer hid it.
        if (parent != null)
        {
            if (!parent.gameObject.activeSelf)
            {
                parent.gameObject.SetActive(true);
            }
        }
    }

    private void display()
    {
        if (labels != null)
        {
            setSize(labels.text, false, tempfixeable);
        }
        // Cleared after the call, so one UpdateMSG runs its end callback at most once.
        if (endCall != null)
        {
            endCall();
            endCall = null;
        }
        // A second timer, also registered with 1, hides the parent after the end callback has run.
        TimerMgr.Register("SimpleMsgBoxDeamonHide" + UnityEngine.Random.Range(0, 1f), 1, delegate
        {
            if (parent != null)
            {
                if (parent.gameObject.activeSelf)
                {
                    parent.gameObject.SetActive(false);
                }
            }
        });
    }

}
