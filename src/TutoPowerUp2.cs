/*
 * Runs the second power-up step in world 0, level 2, and destroys itself in any other level. It
 * subscribes to events but does not start itself; StartTutorial is public and no code in this
 * class calls it. Starting clears both selected power slots, shows the text, moves the valid hand
 * beside the button and holds vertical input at -1. Only a click released on that button ends it.
 */
using UnityEngine;

public class TutoPowerUp2 : MechMonoBehaviour
{
	public float waitingTime = 0.5f;
	public bool isDone = false;
	public GameObject button;
	public bool tutoStarted = false;
	public bool mechIn = false;
	public string text;
	
	void OnEnable()
	{
		if (SavesLoader.data.currentWorldIndex == 0 &&  SavesLoader.data.currentLevelIndex == 2) {
			mechController.OnDeathEvent += OnMechDeath;
			InputManager.ClickDownEvent += OnClickDown;
			mechController.OnPause += OnMechPause;
			mechController.OnUnpause += OnMechUnpause;
		}
		else {
			Destroy(this.gameObject);
		}
	}
	
	void OnDisable()
	{
		if (mechController != null) {
			mechController.OnDeathEvent -= OnMechDeath;
			mechController.OnPause -= OnMechPause;
			mechController.OnUnpause -= OnMechUnpause;
		}
		InputManager.ClickDownEvent -= OnClickDown;
	}
	void OnMechDeath()
	{
		isDone = false;
		mechIn = false;
		tutoStarted = false;
	}
	void OnMechPause()
	{
		if (tutoStarted && !isDone && mechController.pause) {
			mechController.tutoOverlay.enabled = false;
			mechController.tutoOverlay.ShowValidHand(false);
		}
	}
	
	void OnMechUnpause()
	{
		if (tutoStarted && !isDone && mechController.tutoPause) {
			mechController.tutoOverlay.enabled = true;
			mechController.tutoOverlay.ShowValidHand(true);
		}
	}
	
	void OnClickDown(GameObject go, InputManager.imTouch touch)
	{
		new InputManager.imButtonClickUp(touch, new InputManager.imTouch.touchUp(OnClickUp), 0.5f);
	}
	
	void OnClickUp(GameObject go)
	{
		// The tutorial ends only when the click is released on button. waitingTime and mechIn are
		// not checked here.
		if(tutoStarted && !isDone && mechController.tutoOverlay.hasFinishDisplayText() && go == button){
			mechController.tutoPause = false;
			mechController.tutoOverlay.ShowValidHand(false);
			mechController.tutoOverlay.enabled = false;
			// Sets the vertical override to 0, replacing the -1 set in StartTutorial.
			mechController.multiTouchControl.yAxisOverride = 0f;
			isDone = true;
		}
	}
	public void StartTutorial()
	{
		if (SavesLoader.data.inventoryPowers[0] <= 0) {
			SavesLoader.data.inventoryPowers[0] = 1;
		}
		// Sets both selection slots to -1.
		SavesLoader.data.powerUpSelected [0] = -1;
		SavesLoader.data.powerUpSelected [1] = -1;
		tutoStarted = true;
		mechController.tutoOverlay.enabled = true;
		mechController.tutoOverlay.DisplayText(text, true);
		mechController.tutoOverlay.ShowValidHand(true);
		// Places the hand 25 units right of and 1 unit below the button, keeping the hand's own z;
		// a button at (10, 5) puts the hand at (35, 4).
		mechController.tutoOverlay.validHandRenderer.transform.position = new Vector3(button.transform.position.x + 25f, button.transform.position.y - 1f, mechController.tutoOverlay.validHandRenderer.transform.position.z);
		mechController.tutoPause = true;
		mechController.multiTouchControl.yAxisOverride = -1f;
		mechIn = true;
	}
	void OnTriggerExit(Collider collider){
		mechIn = false;
	}
}
