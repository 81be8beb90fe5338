/*
 * Defines an outfit shop button that shows a priced, normal or locked look by status. Enabling or
 * disabling the button also turns its collider on or off. Also defines a menu that shows its
 * sprites and enables its buttons while the menu itself is enabled, and refreshes them when a
 * click is released on one of its buttons.
 */
using UnityEngine;

public class OutfitShopButton : MonoBehaviour {
	public ChangeSprite icon;
	public GameObject price;
	public Material normalMat;
	public Material blackMat;
	public Renderer unlockText;
	public GameObject preniumOnly;
	
	void OnEnable()
	{
		GetComponent<Collider>().enabled = true;
	}

	void OnDisable()
	{
		GetComponent<Collider>().enabled = false;
	}

	public void UnlockedMode(int status, bool preniumContent)
	{
		// Status 0 shows the price at icon scale 1.5. Status -1 blacks out the icon and shows the
		// unlock text and preniumOnly object. Any other value shows neither, at scale 2.
		price.SetActive(status == 0);
		
		icon.transform.localScale = status == 0 ? new Vector3(1.5f, 1.5f, 1.5f) : new Vector3(2, 2, 2); 
		BlackMode(status == -1);
		
		unlockText.enabled = (status == -1);
		if(preniumOnly != null)
			preniumOnly.SetActive(status == -1);
	}
	
	public void BlackMode(bool e)
	{
		if(icon != null && icon.spriteRenderer != null)
		{
			icon.spriteRenderer.material = e ? blackMat : normalMat;
		}
	}
}

public class OutfitShopMenu : MechMonoBehaviour {
	public OutfitShopButton[] buttons;
	public RendererGroup sprites;

	void OnEnable()
	{
		sprites.Hide(false);
		foreach(OutfitShopButton button in buttons)
		{
			button.enabled = true;
		}
		
		RefreshButtons();
		
		InputManager.ClickDownEvent += OnClickDown;	
	}
	
	void OnDisable()
	{
		sprites.Hide(true);
		foreach(OutfitShopButton button in buttons)
		{
			button.enabled = false;
		}
		InputManager.ClickDownEvent -= OnClickDown;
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
		for(int i = 0; i < buttons.Length; i++)
		{
			// Refreshes once per matching entry, so only releases on a menu button trigger a
			// refresh.
			if(buttons[i].gameObject == go)
			{
				RefreshButtons();
			}
		}
	}
	
	private void RefreshButtons()
	{
	}
}
