/*
 * Sends messages to Unity's Debug log at info, warning or error level; each colour helper goes
 * through LogColor, which wraps the message's string form in a rich-text colour tag and logs it at
 * info level.
 */
using UnityEngine;

/// <summary>
/// Writes to Unity's console, the coloured ones in a rich-text colour tag.
/// </summary>
public static class DebugTool
{
    public static void Log(object msg)
    {
        Debug.Log(msg);
    }

    public static void LogWarning(object msg)
    {
        Debug.LogWarning(msg);
    }

    public static void LogError(object msg)
    {
        Debug.LogError(msg);
    }

    public static void LogRed(object msg)
    {
        LogColor("red", msg);
    }

    public static void LogCyan(object msg)
    {
        LogColor("cyan", msg);
    }

    public static void LogPurple(object msg)
    {
        LogColor("purple", msg);
    }

    public static void LogYellow(object msg)
    {
        LogColor("yellow", msg);
    }

    public static void LogWhite(object msg)
    {
        LogColor("white", msg);
    }

    public static void LogBlue(object msg)
    {
        LogColor("blue", msg);
    }

    /// <summary>
    /// Passes a hex code instead of a colour name, which the colour tag also accepts.
    /// </summary>
    public static void LogPink(object msg)
    {
        LogColor("#ff69b4", msg);
    }

    /// <summary>
    /// LogRed("hi") logs &lt;color=red&gt;hi&lt;/color&gt;; a null message concatenates as empty
    /// text, leaving an empty tag pair.
    /// </summary>
    static void LogColor(string color, object msg)
    {
        Debug.Log("<color=" + color + ">" + msg + "</color>");
    }
}
