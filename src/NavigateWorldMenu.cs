using UnityEngine;

/// <summary>
/// Left and right arrows of the level select; a tap released on a shown arrow raises its event.
/// </summary>
public class NavigateWorldMenu : MonoBehaviour
{
	public delegate void NavigateEvent();
	public static event NavigateEvent leftCallBack;
	public static event NavigateEvent rightCallBack;

	public static NavigateWorldMenu Instance;

	public GameObject leftButton;
	public GameObject rightButton;

	private void Awake()
	{
		Instance = this;
	}

	private void OnEnable()
	{
		InputManager.ClickDownEvent += OnClickDown;
	}

	private void OnDisable()
	{
		InputManager.ClickDownEvent -= OnClickDown;
	}

	// A hidden arrow is inactive, so no tap can land on it.
	public void ShowLeftButton(bool show)
	{
		leftButton.SetActive(show);
	}

	public void ShowRightButton(bool show)
	{
		rightButton.SetActive(show);
	}

	private void OnClickDown(GameObject go, InputManager.imTouch touch)
	{
		new InputManager.imButtonClickUp(touch, OnClickUp, 0.5f);
	}

	private void OnClickUp(GameObject go)
	{
		if (go == leftButton)
		{
			if (leftCallBack != null)
				leftCallBack();
		}
		else if (go == rightButton)
		{
			if (rightCallBack != null)
				rightCallBack();
		}
	}
}
