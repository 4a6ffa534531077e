using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the Unity player's part for one scene: a GameMain object and a small message box that
/// types the text given as the first argument, then hides itself.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string message = args.Length > 0 ? args[0] : "Hello from the message box";

        new GameObject("GameMain").AddComponent<GameMain>();
        GameObject box = new GameObject("msgBox");
        Image background = box.AddComponent<Image>();
        GameObject label = new GameObject("label");
        Text text = label.AddComponent<Text>();
        label.transform.SetParent(box.transform, false);
        AutoTextFit fit = label.AddComponent<AutoTextFit>();
        fit.InitData(text);
        fit.bgs[0] = background;

        fit.UpdateMSG(message, 0);
        string shown = null;
        for (int frame = 0; frame < 100000 && box.activeSelf; frame++)
        {
            EngineHost.Frame(0.02f);
            if (text.text != shown)
            {
                shown = text.text;
                Console.WriteLine("text: \"" + shown + "\"  background: " + background.rectTransform.sizeDelta);
            }
        }
        Console.WriteLine("box hidden at " + Time.time.ToString("F2") + " s: \"" + text.text + "\", background " + background.rectTransform.sizeDelta);
    }
}
