using UnityEngine;

/// <summary>
/// Reads the gamepad through the input names below. Everything reads as released while no
/// gamepad is connected.
/// </summary>
public class GamepadManager : MonoBehaviour
{
    // Buttons first, then axes from XJoys on.
    public enum Control { A, B, L1, R1, DPadLeft, DPadRight, XJoys, DPadHorizontal }

    // Input button or axis name of each Control, in the same order.
    private static readonly string[] inputNames =
    {
        "Joystick A", "Joystick B", "Joystick L1", "Joystick R1", "DPad Left", "DPad Right",
        "Horizontal", "DPad Horizontal"
    };

    static GamepadManager _instance = null;
    public static GamepadManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType(typeof(GamepadManager)) as GamepadManager;
            return _instance;
        }
    }

    /// <summary>
    /// True while a joystick with a name is plugged (unplugged ones are listed with an empty name).
    /// </summary>
    public bool GamepadConnected
    {
        get
        {
            foreach (string name in Input.GetJoystickNames())
            {
                if (!string.IsNullOrEmpty(name))
                    return true;
            }
            return false;
        }
    }

    static bool IsAxis(Control control)
    {
        return control >= Control.XJoys;
    }

    /// <summary>
    /// Axis value, or 1 for a held button.
    /// </summary>
    public float GetAxis(Control control)
    {
        if (!GamepadConnected)
            return 0f;
        if (IsAxis(control))
            return Input.GetAxis(inputNames[(int)control]);
        return Input.GetButton(inputNames[(int)control]) ? 1f : 0f;
    }

    /// <summary>
    /// Held button, or an axis pushed either way.
    /// </summary>
    public bool GetButton(Control control)
    {
        return GetAxis(control) != 0f;
    }

    /// <summary>
    /// True on the frame a button is pressed.
    /// </summary>
    public bool GetButtonDown(Control control)
    {
        return GamepadConnected && !IsAxis(control) && Input.GetButtonDown(inputNames[(int)control]);
    }

    public bool JoysticksMoving()
    {
        return GetAxis(Control.XJoys) != 0f || GetAxis(Control.DPadHorizontal) != 0f;
    }

    /// <summary>
    /// The back press of a menu: B.
    /// </summary>
    public bool Back()
    {
        return GetButtonDown(Control.B);
    }
}
