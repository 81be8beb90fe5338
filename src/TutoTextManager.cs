/*
 * Provides a single shared source of tutorial text for the current input device. It looks up the
 * ID with a "_GP" suffix when a gamepad is connected and a "_TOUCH" suffix otherwise, and falls
 * back to the plain ID when that lookup returns empty.
 */
using UnityEngine;

public class TutoTextManager : MonoBehaviour
{
    public static TutoTextManager Instance;
    
    void Awake()
    {
        // A later instance destroys its whole GameObject immediately, so the first instance stays
        // in Instance.
        if (Instance != null)
        {
            DestroyImmediate(this.gameObject);
            return;
        }
        Instance = this;
    }
    
    public string GetTutoText(string ID)
    {
        string text=string.Empty;
        
        if (GamepadManager.Instance.GamepadConnected)
        {
            text = LocalizeManager.Instance.GetText(ID + "_GP");
        }
        else
        {
            text = LocalizeManager.Instance.GetText(ID + "_TOUCH");
        }
        
        // The plain ID is used only when the suffixed lookup returned an empty string.
        if (text.Length == 0)
            text = LocalizeManager.Instance.GetText(ID);
        
        return text;
    }
}
