/*
 * Tests two frame players that drive an Image. AnimationClass steps through sprites loaded by path
 * at a fixed interval, and UGUItools.playSprite and stopSprite cut a sheet texture into a grid of
 * cells. Shown records the sprite names seen after each 0.1 s, and Cells records the corner of
 * each new cell over 0.05 s frames. Together they check order, looping, stopping, switching,
 * destroying and a second image playing the same sheet.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class SpriteAnimationTests : UiSceneTest
    {
        static readonly string[] s_abc = { "anim/a", "anim/b", "anim/c" };

        static AnimationClass Anim()
        {
            AnimationClass a = Make<Image>("anim").gameObject.AddComponent<AnimationClass>();
            // One frame runs before the component is returned, so it has been through a frame
            // before the test drives it.
            EngineHost.Frame(0.02f);
            return a;
        }

        // the frame shown after each 0.1 s, n times
        static string Shown(AnimationClass a, int n)
        {
            string s = "";
            for (int i = 0; i < n; i++)
            {
                Run(0.1f);
                // Sprite names are the last part of their paths, so the frames a, b and c spell
                // out the order they play in.
                s += a.GetComponent<Image>().sprite.name;
            }
            return s;
        }

        [Fact]
        public void FramesPlayInOrderAndStopAtTheLast()
        {
            AnimationClass a = Anim();
            a.Start(0.1f, s_abc, false);
            // Without looping the last frame c stays on screen.
            Assert.Equal("abccc", Shown(a, 5));
            // more than 40 frames
            a.SwitchAnimation(0.1f, Enumerable.Repeat("anim/a", 40).Append("anim/b").ToArray(), false);
            // Forty-one frames at 0.1 s take 4.1 s, so after 4.2 s the final frame b is shown.
            Run(4.2f);
            Assert.Equal("b", a.GetComponent<Image>().sprite.name);
        }

        [Fact]
        public void LoopStopResumeSwitchDestroy()
        {
            AnimationClass a = Anim();
            a.Start(0.1f, s_abc, true);
            Assert.Equal("abca", Shown(a, 4));
            a.Stop();
            // After Stop the shown frame no longer changes.
            Assert.Equal("aaa", Shown(a, 3));
            // resumed twice: the second call finds it playing
            a.Start(0.1f, s_abc, true);
            a.Start(0.1f, s_abc, true);
            // Resuming plays on from where it stopped, and the second Start changes nothing.
            Assert.Equal("bc", Shown(a, 2));
            // switched and destroyed while playing: one runner goes on
            a.SwitchAnimation(0.1f, new[] { "anim/c", "anim/a", "anim/b" }, true);
            // A switch starts from the first frame of the new list.
            Assert.Equal("cabc", Shown(a, 4));
            a.DestoryAnimation();
            Assert.False(a.GetComponent<Image>().enabled);
            // Destroying disables the Image and clears m_spr, yet Start can still play again from
            // the first frame.
            Assert.Null(a.m_spr[0]);
            a.Start(0.1f, s_abc, true);
            Assert.Equal("abca", Shown(a, 4));
        }

        // the cells shown over frames of 0.05 s, by corner
        static string Cells(Image img, int frames)
        {
            string s = "";
            Sprite last = img.sprite;
            for (int i = 0; i < frames; i++)
            {
                // A corner is added only when the sprite changes, so a held frame adds nothing.
                EngineHost.Frame(0.05f);
                if (img.sprite != last)
                {
                    last = img.sprite;
                    s += last.rect.x + "," + last.rect.y + " ";
                }
            }
            return s.Trim();
        }

        [Fact]
        public void SheetPlaysInReadingOrderOnce()
        {
            Image img = Make<Image>("fx");
            int ends = 0;
            // 8x4 in 4 columns and 2 rows: 2x2 cells, the top row first
            UGUItools.playSprite("anim/sheet", img, new Vector2(4, 2), Vector2.zero, Vector2.zero, 10, true, () => ends++);
            // All eight cells play at 10 per second within two seconds, and the end callback runs
            // once.
            Assert.Equal("0,2 2,2 4,2 6,2 0,0 2,0 4,0 6,0", Cells(img, 40));
            Assert.Equal(1, ends);
            UGUItools.playSprite("anim/sheet", img, new Vector2(2, 1), Vector2.zero, Vector2.zero);
            EngineHost.Frame(0.05f);
            // With a 2x1 grid each cell of the 8-wide sheet is 4 wide.
            Assert.Equal(4, img.sprite.rect.width);
            // another image cuts its own sheet meanwhile, and plays on when the first stops
            Image other = Make<Image>("fx2");
            UGUItools.playSprite("anim/sheet", other, new Vector2(4, 2), Vector2.zero, Vector2.zero, 10);
            UGUItools.stopSprite(img);
            // After the first image stops, the other image still steps through its own cells.
            Assert.Equal("0,2 2,2 4,2", Cells(other, 8));
        }

        [Fact]
        public void TextureSheetLoopsRangeUntilStopped()
        {
            Image img = Make<Image>("fx");
            int ends = 0;
            UGUItools.playSprite(UGUItools.loadUniqueTex("anim/sheet"), img, new Vector2(4, 2), new Vector2(1, 2), Vector2.zero, 10, false, () => ends++);
            // The range from cell 1 to cell 2 loops, and the end callback runs once per pass.
            Assert.Equal("2,2 4,2 2,2 4,2", Cells(img, 12));
            Assert.Equal(2, ends);
            UGUItools.stopSprite(img);
            // Once stopped, the image shows no further cells.
            Assert.Equal("", Cells(img, 6));
            // the next sheet is cut afresh
            UGUItools.playSprite(UGUItools.loadUniqueTex("anim/sheet"), img, new Vector2(2, 1), Vector2.zero, Vector2.zero);
            EngineHost.Frame(0.05f);
            // The new 2x1 grid is cut again, giving 4-wide cells instead of the earlier 2.
            Assert.Equal(4, img.sprite.rect.width);
        }
    }
}
