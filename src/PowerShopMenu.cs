/*
 * Shows the power shop's sprites and enables its buttons while enabled, and hides and disables
 * them otherwise. Each click down while enabled registers a click-up callback that refreshes the
 * buttons, whatever the click was released on.
 */
using UnityEngine;

public class PowerShopMenu : MechMonoBehaviour {
	public PowerUpShopButton[] buttons;
	public RendererGroup sprites;

	void OnEnable ()
	{
		InputManager.ClickDownEvent += OnClickDown;	
		sprites.Hide(false);
		foreach(PowerUpShopButton button in buttons)
		{
			button.enabled = true;
		}
		
		RefreshButtons();
	}
	
	void OnDisable()
	{
		InputManager.ClickDownEvent -= OnClickDown;	
		sprites.Hide(true);
		foreach(PowerUpShopButton button in buttons)
		{
			button.enabled = false;
		}
	}
	
	void OnClickDown(GameObject go,InputManager.imTouch touch)
	{
		if(!enabled)
		{
			return ;
		}
		new InputManager.imButtonClickUp(touch, OnClickUp,0.5f);
	}
	
	void OnClickUp(GameObject go)
	{
		if(!enabled)
		{
			return ;
		}
		RefreshButtons();
	}
	
	private void RefreshButtons()
	{
	}
}
