/*
 * Reads and writes single strings in PlayerPrefs under a remembered key.
 */
using UnityEngine;

public class LocalData
{
    static string key = "LocalData";

    public static string GetData(string thekey)
    {
        // A non-empty key replaces this shared field, so later calls with an empty key reuse the
        // last key given.
        if (!string.IsNullOrEmpty(thekey))
            key = thekey;
        if (string.IsNullOrEmpty(PlayerPrefs.GetString(key)))
        {
            return "";
        }
        return PlayerPrefs.GetString(key);

    }
    public static void SaveData(string thekey, string value)
    {
        if (!string.IsNullOrEmpty(thekey))
            key = thekey;
        PlayerPrefs.SetString(key, value);
    }
}
