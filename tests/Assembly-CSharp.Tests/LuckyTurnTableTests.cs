/*
 * Tests the lucky turntable, which rotates the object named lhbg_2046 that the constructor
 * creates. It reports the chosen slot through callOutResult after about 4 s.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LuckyTurnTableTests : SceneTest
    {
        readonly List<int> m_results = new List<int>();
        readonly Transform m_wheel;
        readonly LuckyTurnTable m_table;

        public LuckyTurnTableTests()
        {
            m_wheel = new GameObject("lhbg_2046").transform;
            m_table = new GameObject("table").AddComponent<LuckyTurnTable>();
        }

        [Fact]
        public void SpinTurnsTheWheelAndCallsTheResultOnceAfter4s()
        {
            Run(0.1f);
            m_table.callOutResult = m_results.Add;
            m_table.StartTurn(3);
            Assert.Equal(0f, m_wheel.eulerAngles.z);
            Run(0.02f);
            Assert.NotEqual(0f, m_wheel.eulerAngles.z);
            // Nothing is reported before 4 s. After that the result 3 arrives and the callback is
            // cleared, so it fires only once.
            Run(3.9f);
            Assert.Empty(m_results);
            Run(1f);
            Assert.Equal(new[] { 3 }, m_results);
            Assert.Null(m_table.callOutResult);
        }

        [Fact]
        public void StartWhileSpinningIsIgnoredRandomSlotAndReset()
        {
            m_table.callOutResult = m_results.Add;
            m_table.StartTurn(1);
            Run(0.1f);
            // A start during a spin is ignored, so the first result is 1, not 5.
            m_table.StartTurn(5);
            Run(4f);
            m_table.callOutResult = m_results.Add;
            // With no slot given, one is picked in the range 0 to 8.
            m_table.StartTurn();
            Run(4.1f);
            Assert.Equal(1, m_results[0]);
            Assert.InRange(m_results[1], 0, 8);

            m_wheel.rotation = Quaternion.Euler(10, 20, 50);
            // Reset zeros only the z angle and keeps x and y.
            m_table.Reset();
            Assert.Equal("(10.00, 20.00, 0.00)", m_wheel.eulerAngles.ToString());
        }
    }
}
