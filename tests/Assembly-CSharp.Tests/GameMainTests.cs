/*
 * Checks that GameMain's per-frame update drives both TimerMgr timers and the bundle manager's
 * coroutines.
 */
using System.Collections;
using AssetBundles;
using melbeVo;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GameMainTests : SceneTest
    {
        [Fact]
        public void GameMainRunsTimersAndCoroutines()
        {
            int ended = 0, ticks = 0, steps = 0;
            // A 0.5 s timer with an end callback and a per-frame tick: it has not ended at 0.4 s,
            // and by 0.6 s it has ended once after 25 ticks.
            TimerMgr.Register("t", 0.5f, () => ended++, () => ticks++);
            AssetBundleManager.StartCoroutine(Count(() => steps++), "");
            Run(0.4f);
            Assert.Equal(0, ended);
            Run(0.2f);
            Assert.Equal(1, ended);
            Assert.Equal(25, ticks);
            Assert.Equal(3, steps);
        }

        static IEnumerator Count(System.Action step)
        {
            for (int i = 0; i < 3; i++)
            {
                // Each wait is 0.1 s, so all three steps fit into the 0.6 s run.
                yield return new WaitForSeconds(0.1f);
                step();
            }
        }
    }
}
