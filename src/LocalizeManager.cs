using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene singleton serving the game's texts by id, read from Resources/Localization.txt (one
/// "id=text" a line).
/// </summary>
public class LocalizeManager : MonoBehaviour
{
    public static LocalizeManager Instance;

    private Dictionary<string, string> texts = new Dictionary<string, string>();

    void Awake()
    {
        Instance = this;
        TextAsset file = Resources.Load<TextAsset>("Localization");
        foreach (string line in file.text.Split('\n'))
        {
            int separator = line.IndexOf('=');
            if (separator > 0)
                texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
        }
    }

    /// <summary>
    /// An id with no text gives an empty string.
    /// </summary>
    public string GetText(string id)
    {
        string text;
        return texts.TryGetValue(id, out text) ? text : string.Empty;
    }
}
