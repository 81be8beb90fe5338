using UnityEngine;

/// <summary>
/// End-of-level screen, inactive until MechController activates it after the unlock screen.
/// currentTimer shows the level time (written by MechController as the HUD timer changes).
/// </summary>
public class EndLevelMenu : MonoBehaviour
{
    public TextMesh currentTimer;
}
