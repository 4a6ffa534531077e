/*
 * Shows a notice bar once per InitData. GameUpdate consumes the stored INoticeVO on the next frame
 * and shows it at full alpha. Text longer than 32 characters scrolls through a 32-character
 * window; shorter text is shown until a timer of 3. Both paths end in fadeOutBeforeClose, which
 * fades the graphics over 0.3 seconds and then raises the static noticeFinish.
 */
using melbeVo;
using System;
using System.Collections;
using System.Collections.Generic;
using Tool;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 公告滚动
/// </summary>
public class NoticeFlow : ViewBasic
{
    private Text content;
    private Image bg;
    private Image noticeImg;
    public static Action noticeFinish;
    private INoticeVO data;

    protected override void GameAwake()
    {

    }

    protected override void GameOnDestroy()
    {

    }

    protected override void GameStart()
    {
        // If a child is missing, content or noticeImg stays null; GameUpdate then skips showing
        // text or fading the icon.
        var notice = transform.Find("uv_oldGameno");
        if (notice != null)
        {
            content = notice.GetComponent<Text>();
        }
        bg = GetComponent<Image>();
        var img = transform.Find("img_notice");
        if (img != null)
        {
            noticeImg = img.GetComponent<Image>();
        }
    }
    /// <summary>
    /// 更新公告
    /// </summary>
    protected override void GameUpdate()
    {
        if (data != null)
        {
            if (this.content != null)
            {
                // A duration of 0 returns alpha to full at once, undoing the previous close fade.
                if (noticeImg != null)
                    noticeImg.CrossFadeAlpha(1, 0, false);
                bg.CrossFadeAlpha(1, 0, false);
                content.CrossFadeAlpha(1, 0, false);
                //边框不消失
                if (data.content.Length > 32)
                {
                    StartCoroutine(move(data.content));
                }
                else
                {
                    content.text = data.content;
                    //当播放持续时长很短,来不及施放滚动协程,弹窗会残留
                    TimerMgr.Register("random_noticeConten" + UnityEngine.Random.Range(0, 1f), 3, delegate
                    {
                        fadeOutBeforeClose();
                    });
                }
            }
            // Cleared so each notice is shown once; a notice that arrives while content is null is
            // dropped.
            data = null;
        }
    }

    /// <summary>
    /// 协程拼接字符替换text滚动
    /// </summary>
    /// <returns></returns>
    IEnumerator move(string text)
    {
        // Trailing blanks let the text scroll fully out of the window.
        var s = text + "                                ".PadRight(32, '\0');
        // k counts window positions: with 32 blanks a 40-character text gives s of 72, k = 40, and
        // windows starting at 0 to 39.
        int i = 0, k = s.Length - 32;
        for (; i < k; i++)
        {
            //取字符串
            content.text = s.Substring(i, 32);
            if (i == 0)
            {
                // The first window is held 3 seconds, then the text moves one character every 0.2
                // seconds.
                yield return new WaitForSeconds(3);
            }
            else
            {
                yield return new WaitForSeconds(0.2f);
            }
        }

        print("内容是:" + i + "k:" + k);
        if (i >= k)
        {
            fadeOutBeforeClose();
        }
    }

    public override void InitData(IData data)
    {
        if (data == null)
        {
            DebugTool.LogError("没有传入数据!");
            return;
        }
        // Only stored; GameUpdate shows it on the next frame.
        this.data = (INoticeVO)data;
    }

    //关闭前播放动画
    private void fadeOutBeforeClose()
    {
        string fadeKey = "random" + UnityEngine.Random.Range(0f, 1f);
        if (noticeImg != null)
            noticeImg.CrossFadeAlpha(0, 0.3f, false);
        bg.CrossFadeAlpha(0, 0.3f, false);
        content.CrossFadeAlpha(0, 0.3f, false);
        // noticeFinish is raised when the 0.3-second fade ends.
        TimerMgr.Register(fadeKey, 0.3f, delegate
        {
            if (noticeFinish != null)
                noticeFinish();
        });
    }
}
