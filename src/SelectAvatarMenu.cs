/*
 * Runs a two-choice avatar dialog on its own camera, with InputManager reading clicks through that
 * camera while oldCam holds the previous one. Picking an avatar writes outfit 0 or 1, saves at
 * once, and reveals the arrow and the OK button. OK disables the component. OnDisable then calls
 * endDlg, retracts the bar, and in its callback restores the camera, the input handler and the
 * sprites.
 */
using UnityEngine;
using System;

public class SelectAvatarMenu : MonoBehaviour
{
	public ExtandBar menuExtand;
	public Animator[] avatars;
	public Transform selectArrow;
	public BoxCollider okButton;
	public RendererGroup sprites;
	public ChangeSprite textSprite;
	
	public Action endDlg;
	
	public Camera cam;
	public ForceAspectRatio ratio;
	private Camera oldCam;
	
	private void OnEnable()
	{
		cam.enabled = true;
		ratio.enabled = true;
		
		oldCam = InputManager.Instance.cam;
		InputManager.Instance.cam = cam;
		
		InputManager.ClickDownEvent += OnClickDown;
		
		// The arrow and OK stay hidden until an avatar is picked, so OK cannot be pressed before a
		// choice exists.
		selectArrow.gameObject.SetActive(false);
		okButton.gameObject.SetActive(false);
		
		menuExtand.DoExtand();
		sprites.Hide(false);
	}
	
	private void OnDisable()
	{
		if (endDlg != null)
			endDlg();
			
		// Camera, click handler and sprites are restored only inside the callback handed to
		// DoBackExtand, not at the moment of disabling.
		menuExtand.DoBackExtand(() =>
		{
			InputManager.Instance.cam = oldCam;
			InputManager.ClickDownEvent -= OnClickDown;
	
			sprites.Hide(true);
			cam.enabled = false;
			ratio.enabled = false;
		});
	}
	
	private void OnClickDown(GameObject go, InputManager.imTouch touch)
	{
		new InputManager.imButtonClickUp(touch, OnClickUp, 0.5f);
	}

	private void OnClickUp(GameObject go)
	{
		if (go == avatars [0].gameObject)
		{
			SavesLoader.data.outfit = 0;
			avatars [0].SetBool("Selected", true);
			avatars [1].SetBool("Selected", false);
			textSprite.SetSprite(0);
			
			SavesLoader.Save();
			
			selectArrow.transform.position = avatars[0].transform.position + new Vector3(0, 3f, 0);
			
			selectArrow.gameObject.SetActive(true);
			okButton.gameObject.SetActive(true);
		}
		else if (go == avatars [1].gameObject)
		{
			SavesLoader.data.outfit = 1;
			avatars [0].SetBool("Selected", false);
			avatars [1].SetBool("Selected", true);
			textSprite.SetSprite(1);
			
			SavesLoader.Save();
			
			selectArrow.transform.position = avatars[1].transform.position + new Vector3(0, 3f, 0);
			
			selectArrow.gameObject.SetActive(true);
			okButton.gameObject.SetActive(true);
		}
		else if (go == okButton.gameObject)
		{
			this.enabled = false;
		}
	}
}
