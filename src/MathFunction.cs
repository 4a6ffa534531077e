/*
 * Holds small static helpers for UI hit tests, random integers and digit extraction.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

public class MathFunction
{
    public static bool RayOverUI(params string[] canvasNames)
    {
        // With no canvas names, checks pointer 0 against any UI; otherwise returns true on the
        // first named canvas that is hit.
        if (canvasNames == null || canvasNames.Length == 0)
        {
            return UGUItools.RayOverUI(0);
        }
        for (int i = 0; i < canvasNames.Length; i++)
        {
            if (UGUItools.RayOverUI(0, canvasNames[i]))
            {
                return true;
            }
        }
        return false;
    }

    public static int randUInt()
    {
        int v = UnityEngine.Random.Range(0, Int32.MaxValue);
        return v;
    }


    public static string getNumberFromString(string str)
    {
        if (!string.IsNullOrEmpty(str))
        {
            // Removes every run of non-digits, so "a1b-23" gives "123".
            string strNew = Regex.Replace(str, @"[^0-9]+", "");
            return strNew;
        }
        return "";
    }





}
