/*
 * Tests LocalData's key-value store, the Memory array helpers and the MathFunction helpers. It
 * includes how each helper behaves at its bounds: out-of-range indexes, oversized lengths, null
 * arrays and empty input.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Tests
{
    public class LocalDataMemoryMathTests : SceneTest
    {
        [Fact]
        public void LocalDataGivesBackWhatWasSaved()
        {
            LocalData.SaveData("coins", "120");
            Assert.Equal("120", LocalData.GetData("coins"));
        }

        [Fact]
        public void LocalDataUnknownKeyIsEmptyAndEmptyKeyReusesTheLast()
        {
            // An unknown key returns "" rather than null.
            Assert.Equal("", LocalData.GetData("none"));
            // After a save with an empty key, lookups by an unknown key and by null both return 7.
            LocalData.SaveData("", "7");
            Assert.Equal("7", LocalData.GetData("none"));
            Assert.Equal("7", LocalData.GetData(null));
        }

        [Fact]
        public void ArrayHelpers()
        {
            byte[] shuffled = Memory.randomCount(new byte[] { 1, 2, 3, 4, 5 });
            // The shuffle is only checked as a permutation: once sorted it matches the input.
            Array.Sort(shuffled);
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, shuffled);
            // Each row of the 2D array becomes a jagged row without its null entries, or without
            // its zeros for bytes.
            Assert.Equal(new[] { new[] { "a" }, new[] { "b", "c" } }, Memory.Copy_2Array(new[,] { { "a", null }, { "b", "c" } }, 2, 2));
            Assert.Equal(new[] { new byte[] { 1 }, new byte[0] }, Memory.Copy_2Array(new byte[,] { { 0, 1 }, { 0, 0 } }, 2, 2));
            // Zeros are dropped, so {1, 0, 3} gives {1, 3}.
            Assert.Equal(new byte[] { 1, 3 }, Memory.ReadToDynamicLenArray(new byte[] { 1, 0, 3 }));
            Assert.Equal(new[] { 1, 3 }, Memory.RemoveArrayAt(new[] { 1, 2, 3 }, 1));
            // Every occurrence of each listed value is removed.
            Assert.Equal(new[] { 2, 3 }, Memory.RemoveArrayByArr(new[] { 1, 1, 2, 1, 3 }, new[] { 1 }));
            Assert.Equal(new[] { "x", "x" }, Memory.NewArrayAndSetValue(2u, "x"));
            int[] dst = new int[5];
            // The range 1 to 3 copies source indexes 1 and 2 into the same indexes of dst, placing
            // 2 and 3 there.
            Memory.CopyArray((Array)dst, new[] { 1, 2, 3, 4, 5 }, 1, 3);
            Assert.Equal(new[] { 0, 2, 3, 0, 0 }, dst);
            Memory.CopyArray(dst, new[] { 7, 8 });
            Memory.CopyArray(dst, new[] { 7, 8 }, 1, 4);
            // With no range the source fills dst from index 0; with 1 and 4 only index 4 changes,
            // to 7.
            Assert.Equal(new[] { 7, 8, 3, 0, 7 }, dst);
            List<string> seen = new List<string>();
            Memory.EachArray(new[] { "a", null, "b" }, seen.Add);
            // Null elements are never passed to the callback.
            Assert.Equal(new[] { "a", "b" }, seen);
            Memory.CopyTwoDimensionArray(dst, new[] { 5, 6 }, 1, 2, 1);
            Memory.MoveArray(dst, new[] { 9, 9, 4 }, 1, 3, 2);
            // Between them the two calls set index 2 to 6 and index 3 to 4.
            Assert.Equal(new[] { 7, 8, 6, 4, 7 }, dst);
            Assert.Equal(5, Memory.CountArray(dst));
            // Cloning from index 3 returns the tail {4, 7}.
            Assert.Equal(new[] { 4, 7 }, Memory.CloneArray(dst, 3));
        }

        [Fact]
        public void ArrayHelpersAtTheirBounds()
        {
            // The second argument caps how many bytes are read: of {1, 0}, the zero is dropped.
            Assert.Equal(new byte[] { 1 }, Memory.ReadToDynamicLenArray(new byte[] { 1, 0, 3 }, 2));
            // An index past the end leaves the array unchanged.
            Assert.Equal(new[] { 1, 2 }, Memory.RemoveArrayAt(new[] { 1, 2 }, 2));
            int[] dst = new int[2];
            // An end beyond both arrays is cut to dst's length of 2.
            Memory.CopyArray((Array)dst, new[] { 1, 2, 3 }, 0, 9);
            Assert.Equal(new[] { 1, 2 }, dst);
            // A start past the end gives an empty array, and a null array gives null and a count
            // of 0.
            Assert.Empty(Memory.CloneArray(dst, 5));
            Assert.Null(Memory.CloneArray<int>(null, 0));
            Assert.Equal(0, Memory.CountArray<int>(null));
        }

        [Fact]
        public void CopyMemoryCopiesSourceIntoDestination()
        {
            byte[] dst = new byte[3];
            Memory.CopyMemory(dst, new byte[] { 4, 5, 6 });
            Assert.Equal(new byte[] { 4, 5, 6 }, dst);
        }

        [Fact]
        public void MathHelpers()
        {
            SortedSet<int> draws = new SortedSet<int>();
            for (int i = 0; i < 5; i++)
            {
                draws.Add(MathFunction.randUInt());
            }
            // Five draws must include at least two different values, and none may be negative.
            Assert.True(draws.Count > 1 && draws.Min >= 0);
            // Only the digits are kept, in their original order.
            Assert.Equal("123", MathFunction.getNumberFromString("a1b2c3"));
            Assert.Equal("", MathFunction.getNumberFromString(""));
        }
    }
}
