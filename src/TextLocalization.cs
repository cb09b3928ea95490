/*
 * Looks texts up by key in the strings file Resources/Localization.txt, one "key=text" a line.
 * A key that the file lacks is returned as it is.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TextLocalization
{
    private static Dictionary<string, string> _texts;

    public static string Get(string key)
    {
        if (_texts == null)
        {
            Load();
        }
        string text;
        return key != null && _texts.TryGetValue(key, out text) ? text : key;
    }

    private static void Load()
    {
        _texts = new Dictionary<string, string>();
        TextAsset file = Resources.Load<TextAsset>("Localization");
        if (file == null)
        {
            return;
        }
        foreach (string line in file.text.Split('\n'))
        {
            int separator = line.IndexOf('=');
            if (separator > 0)
            {
                _texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }
        }
    }
}
