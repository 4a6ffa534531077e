/*
 * Tests NoticeFlow, the notice bar: Bar builds a bar Image holding the text child uv_oldGameno
 * and, optionally, the img_notice tip, and InitData feeds it a notice. Text of 32 characters is
 * shown whole, then fades. Longer text scrolls through a 32-character window.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class NoticeFlowTests : UiSceneTest
    {
        /// <summary>
        /// A minimal INoticeVO that carries only the content text.
        /// </summary>
        class Notice : INoticeVO
        {
            public string content { get; set; }
        }

        int m_finished;
        Text m_text;
        Image m_bar;

        NoticeFlow Bar(bool tip = true)
        {
            // noticeFinish is static and SceneTest resets statics before each test, so every bar
            // sets the counter again.
            NoticeFlow.noticeFinish = () => m_finished++;
            m_bar = Make<Image>("notice");
            m_text = Make<Text>("uv_oldGameno", m_bar);
            if (tip)
            {
                Make<Image>("img_notice", m_bar);
            }
            return m_bar.gameObject.AddComponent<NoticeFlow>();
        }

        [Fact]
        public void ShortNoticeShowsThenFinishes()
        {
            string msg = new string('n', 32);
            Bar().InitData(new Notice { content = msg });
            EngineHost.Frame(0.02f);
            Assert.Equal(msg, m_text.text);
            // The bar stays opaque for about 2.9 s and is fully faded by 3.1 s. noticeFinish runs
            // only after another 0.3 s.
            Run(2.9f);
            Assert.Equal(1, m_bar.canvasRenderer.GetAlpha());
            Run(0.2f);
            Assert.True(m_bar.canvasRenderer.GetAlpha() == 0 && m_finished == 0);
            Run(0.3f);
            Assert.Equal(1, m_finished);
        }

        [Fact]
        public void LongNoticeScrollsAndNullIsRefused()
        {
            string msg = "0123456789abcdefghijklmnopqrstuvwxyzABCD";
            // a bar without its img_notice tip
            NoticeFlow flow = Bar(false);
            flow.InitData(new Notice { content = msg });
            // A null notice is refused with a logged message, and the notice already given keeps
            // playing.
            flow.InitData(null);
            EngineHost.Frame(0.02f);
            Assert.True(Logged("没有传入数据"));
            Assert.Equal(msg.Substring(0, 32), m_text.text);
            Run(3.1f);
            // By 3.1 s the window has moved on by one character; once the last character D leads
            // the window, the rest is filled with 31 spaces.
            Assert.Equal(msg.Substring(1, 32), m_text.text);
            Run(7.6f);
            Assert.Equal("D" + new string(' ', 31), m_text.text);
            Assert.Equal(0, m_finished);
            Run(0.5f);
            Assert.Equal(1, m_finished);
        }
    }
}
