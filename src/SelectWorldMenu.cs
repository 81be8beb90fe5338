/*
 * Tells taps on the world and back colliders apart from drags, and logs which was hit. Only the
 * first touch down is followed. On release, a movement under 1% of Screen.height counts as a tap,
 * for example under 10.8 at a height of 1080. currentTouch is then cleared so the next press can
 * be taken.
 */
using UnityEngine;

public class SelectWorldMenu : MonoBehaviour
{
	public BoxCollider[] worldsButtons;
	public BoxCollider backButton;
	
	private InputManager.imTouch currentTouch;
	private Vector3 beginPos;
	
	private void OnEnable()
	{
		InputManager.ClickDownEvent += OnLocalClickDown;
	}
	
	private void OnDisable()
	{
		InputManager.ClickDownEvent -= OnLocalClickDown;
	}
	
	private void OnLocalClickDown(GameObject go, InputManager.imTouch touch)
	{
		if (currentTouch == null)
		{
			currentTouch = touch;
			beginPos = touch.position;
			
			currentTouch.onUp += OnClickUp;
		}
	}

	private void OnClickUp(GameObject go)
	{
		if (currentTouch != null)
		{
			Debug.Log("Up " + ((beginPos - currentTouch.position).magnitude / Screen.height));
			
			if (((beginPos - currentTouch.position).magnitude / Screen.height) < 0.01f)
			{
				Debug.Log("Valid");
				
				if (go == backButton.gameObject)
				{
					Debug.Log("Back");
				}
				else
				{
					for (int i = 0; i < worldsButtons.Length; i++)
					{
						if (go == worldsButtons[i].gameObject)
						{
							Debug.Log("World " + (i + 1));
						}
					}
				}
			}
			
			currentTouch = null;
		}
	}
}
