/*
 * Static helpers for arrays: shuffling bytes, turning two-dimensional arrays into ragged rows with
 * empty entries dropped, removing elements, filling, copying between offsets, and cloning a tail.
 * The methods share no state, and each works only on its arguments. Several copy helpers write
 * into an array the caller supplies and rely on the runtime's index checks instead of checking
 * lengths themselves.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


public class Memory
{
    /// <summary>
    /// 打乱byte数组
    /// </summary>
    public static byte[] randomCount(byte[] arr)
    {
        // Each pass picks a random slot among the first left entries not yet taken, then moves the
        // last untaken entry into that slot so the pool stays contiguous. Example: {a,b,c} with
        // pick 0 gives a, and arr becomes {c,b,…}. The result is a permutation, but arr is
        // overwritten in the process. The do-while runs its body before the test, so arr must hold
        // at least one element.
        int count = 0;
        byte[] result = new byte[arr.Length];
        int total = arr.Length;
        int picked = 0;
        int randomPos = 0;
        int i = 0;
        do
        {
            count++;
            int left = total - picked;
            randomPos = UnityEngine.Random.Range(0, left);
            result[i++] = arr[randomPos];
            picked++;
            arr[randomPos] = arr[left - 1];
        }
        while (picked < total);
        return result;
    }
    /// <summary>
    /// 复制二维数组中所有可用的点 
    /// </summary>
    /// <returns></returns>
    public static T[][] Copy_2Array<T>(T[,] target, int len, int len2)
    {
        // Each row keeps its non-null entries in order, so rows can differ in length. For value
        // types the null test never matches and every entry is kept. len and len2 must not exceed
        // the array's dimensions.
        T[][] points = new T[len][];
        for (int i = 0; i < len; i++)
        {
            List<T> point = new List<T>();
            for (int j = 0; j < len2; j++)
            {
                if (target[i, j] != null) point.Add(target[i, j]);
            }
            points[i] = point.ToArray();
        }
        return points;
    }
    /// <summary>
    /// 复制二维数组中所有可用的点 
    /// </summary>
    /// <returns></returns>
    public static byte[][] Copy_2Array(byte[,] target, int len, int len2)
    {
        // Zero marks an empty cell here: a row {3,0,5} becomes {3,5}.
        byte[][] points = new byte[len][];
        for (int i = 0; i < len; i++)
        {
            List<byte> point = new List<byte>();
            for (int j = 0; j < len2; j++)
            {
                if (target[i, j] != 0)
                    point.Add(target[i, j]);
            }
            points[i] = point.ToArray();
        }
        return points;
    }
    /// <summary>
    ///  固定长度的数组转换为动态长度的数组
    /// </summary>
    /// <param name="fixedLenArray"></param>
    /// <returns></returns>
    public static byte[] ReadToDynamicLenArray(byte[] fixedLenArray, int len = -1)
    {
        // Zero bytes are dropped, and len limits by position in the input, not by count: {1,0,2,3}
        // with len 3 yields {1,2}.
        List<byte> result = new List<byte>();
        for (int i = 0; i < fixedLenArray.Length; i++)
        {
            if (fixedLenArray[i] != 0)
            {
                if (len != -1)
                {
                    if (i < len)
                    {
                        result.Add(fixedLenArray[i]);
                    }
                }
                else
                {
                    result.Add(fixedLenArray[i]);
                }

            }
        }
        return result.ToArray();
    }
    /// <summary>
    /// 删除数组中的某个元素
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="sourceArr"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public static T[] RemoveArrayAt<T>(T[] sourceArr, int index)
    {
        // An index at or past the end returns an unchanged copy, while a negative index makes
        // RemoveAt throw. The input array is never modified.
        List<T> sourceList = new List<T>(sourceArr);
        if (index < sourceList.Count)
        {
            sourceList.RemoveAt(index);
        }
        return sourceList.ToArray();
    }
    /// <summary>
    /// 删除特定数组里的元素
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="mainArr"></param>
    /// <param name="delByArr"></param>
    /// <returns></returns>
    public static T[] RemoveArrayByArr<T>(T[] mainArr, T[] delByArr)
    {
        // Removes every occurrence of each value; j-- after a removal keeps the element that
        // shifted into slot j from being skipped. Entries of mainArr must be non-null for Equals
        // to be called on them.
        List<T> mainList = new List<T>(mainArr);
        for (int i = 0; i < delByArr.Length; i++)
        {
            for (int j = 0; j < mainList.Count; j++)
            {
                if (mainList[j].Equals(delByArr[i]))
                {
                    mainList.RemoveAt(j); j--;
                }
            }
        }
        return mainList.ToArray();
    }
    /// <summary>
    /// 从非托管中复制内存
    /// </summary>
    /// <param name="dst">非托管内存。</param>
    /// <param name="src">托管的内存。</param>
    public static void CopyMemory(byte[] dst, byte[] src)
    {

        // Copies dst.Length bytes through a buffer from AllocHGlobal, so src must be at least as
        // long as dst; the buffer is freed after the second copy.
        int size = dst.Length;
        IntPtr buffer = Marshal.AllocHGlobal(size);
        Marshal.Copy(src, 0, buffer, size);

        Marshal.Copy(buffer, dst, 0, size);
        Marshal.FreeHGlobal(buffer);

    }
    /// <summary>
    /// 实例化数组，并将数组元素赋值为一个固定值
    /// </summary>
    /// <param name="length"></param>
    /// <param name="v"></param>
    /// <returns></returns>
    public static T[] NewArrayAndSetValue<T>(uint length, T v)
    {
        // Filled by plain assignment, so for a reference type every slot holds the same object.
        T[] array = new T[length];
        for (uint i = 0; i < length; ++i)
        {
            array[i] = v;
        }
        return array;
    }
    //复制静态数组
    public static void CopyArray(System.Array dest, System.Array src, int begin, int size)
    {
        if (dest == null)
        {
            return;
        }

        if (src == null)
        {
            return;
        }

        // size is an end index, not a count: begin 2 and size 5 copy indices 2, 3 and 4 to the
        // same positions. The loop stops at the first index past the end of either array.
        for (int i = begin; i < size; i++)
        {
            if (i >= dest.Length)
            {
                return;
            }

            if (i >= src.Length)
            {
                return;
            }

            dest.SetValue(src.GetValue(i), i);
        }
    }
    /// <summary>
    /// 复制数组
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="dst"></param>
    /// <param name="src"></param>
    /// <param name="length"></param>
    /// <param name="dst_offset"></param>
    /// <param name="src_offset"></param>
    public static void CopyArray<T>(T[] dst, T[] src, int length = 0, int dst_offset = 0, int src_offset = 0)
    {
        // A length of 0 means all of src. Indexes are not checked, so the offsets plus length must
        // fit inside both arrays.
        if (length == 0 && src != null)
        {
            length = src.Length;
        }
        for (int i = 0; i < length; ++i)
        {
            dst[dst_offset + i] = src[src_offset + i];
        }
    }
    /// <summary>
    /// 遍历数组
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="dst"></param>
    /// <param name="func"></param>
    public static void EachArray<T>(T[] dst, Action<T> func)
    {
        if (null == dst)
        {
            return;
        }

        if (null == func)
        {
            return;
        }

        for (uint i = 0; i < dst.Length; ++i)
        {
            // Null elements are skipped; for value types none are.
            if (null != dst[i])
            {
                func(dst[i]);
            }
        }
    }
    /// <summary>
    /// 复制二维数组
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="dst"></param>
    /// <param name="src"></param>
    /// <param name="length"></param>
    /// <param name="dst_offset"></param>
    /// <param name="src_offset"></param>
    public static void CopyTwoDimensionArray<T>(T[] dst, T[] src, uint length = 0, uint dst_offset = 0, uint src_offset = 0)
    {
        if (null == src)
        {
            return;
        }

        // Copies length elements between one-dimensional arrays; with the default length 0,
        // nothing is copied.
        for (uint i = 0; i < length; ++i)
        {
            dst[dst_offset + i] = src[src_offset + i];
        }
    }
    /// <summary>
    /// 统计静态数组元素个数
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="src"></param>
    /// <returns></returns>
    public static int CountArray<T>(T[] src)
    {
        if (null == src)
        {
            // A null array counts as 0.
            return 0;
        }

        return src.Length;
    }
    /// <summary>
    /// 克隆数组
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="src"></param>
    /// <param name="beginIndex"></param>
    /// <returns></returns>
    public static T[] CloneArray<T>(T[] src, uint beginIndex)
    {
        if (null == src)
        {
            return null;
        }

        // A beginIndex at or past the end gives an empty array; length 5 with beginIndex 2 gives
        // the last three elements.
        T[] t = new T[src.Length > beginIndex ? src.Length - beginIndex : 0];

        uint rIndex = 0;
        for (uint i = beginIndex; i < src.Length; ++i)
        {
            t[rIndex] = src[i];
            ++rIndex;
        }

        return t;
    }
    /// <summary>
    /// 移动静态数组
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="dst"></param>
    /// <param name="src"></param>
    /// <param name="length"></param>
    /// <param name="dst_offset"></param>
    /// <param name="src_offset"></param>
    public static void MoveArray<T>(T[] dst, T[] src, uint length = 0, uint dst_offset = 0, uint src_offset = 0)
    {
        // The same element copy as CopyTwoDimensionArray, but without the null check on src.
        for (uint i = 0; i < length; ++i)
        {
            dst[dst_offset + i] = src[src_offset + i];
        }
    }
}
