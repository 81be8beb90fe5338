/*
 * Shows sprite 0 at start when a joystick is reported, sprite 1 otherwise.
 */
using UnityEngine;

public class justPressXBehaviour : MonoBehaviour {
    public ChangeSprite spriteChange;

	// Use this for initialization
	void Start () {
        if (Input.GetJoystickNames().Length > 0)
        {
            spriteChange.SetSprite(0);
        }else
        {
            spriteChange.SetSprite(1);
        }
    }
}
