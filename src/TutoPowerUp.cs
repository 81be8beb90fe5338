/*
 * Runs the power-up tutorial only in world 0, level 2; in any other level the object destroys
 * itself when enabled. In that level it starts at once. It makes sure power slot 0 holds at least
 * one power and selects it, then shows the text and valid hand and sets tutoPause. A press
 * registers a release callback, and the tutorial is dismissed on release once waitingTime has
 * passed and the text has finished typing. The pause handlers do nothing.
 */
using UnityEngine;

public class TutoPowerUp : MechMonoBehaviour 
{
	public RendererGroup sprites;
	public float waitingTime = 0.5f;
	public bool isDone = false;
	public GameObject[] powerButtons;
	public bool tutoStarted = false;
	public bool mechIn = false;
	public string text;
	
	private float timeIn;
	
	void OnEnable()
	{
		if (SavesLoader.data.currentWorldIndex == 0 &&  SavesLoader.data.currentLevelIndex == 2) {
			mechController.OnDeathEvent += OnMechDeath;
			InputManager.ClickDownEvent += OnClickDown;
			mechController.OnPause += OnMechPause;
			mechController.OnUnpause += OnMechUnpause;
			StartTutorial ();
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
	}
	
	void OnMechUnpause()
	{
	}
	
	void OnClickDown(GameObject go, InputManager.imTouch touch)
	{
		// Each press registers OnClickUp with InputManager's click-up helper, so the decision
		// waits for the release.
		new InputManager.imButtonClickUp(touch, new InputManager.imTouch.touchUp(OnClickUp), 0.5f);
	}
	
	void OnClickUp(GameObject go)
	{
		// The same gates as the info prompt, checked on release: the mech is inside, the game is
		// not paused, waitingTime has passed, the tutorial is not done, and the text has finished
		// typing.
		if(mechIn && !mechController.pause && timeIn + waitingTime < Time.time && !isDone && mechController.tutoOverlay.hasFinishDisplayText()){
			mechController.tutoPause = false;
			sprites.Hide(true);
			mechController.tutoOverlay.ShowValidHand(false);
			mechController.tutoOverlay.enabled = false;
			isDone = true;
		}
	}
	private void StartTutorial()
	{
		// Guarantees a usable power: a count of 0 or less becomes 1, and a count of 3 stays 3.
		if (SavesLoader.data.inventoryPowers[0] <= 0) {
			SavesLoader.data.inventoryPowers[0] = 1;
		}
		SavesLoader.data.powerUpSelected [0] = 0;
		tutoStarted = true;
		// Starts the waitingTime window that OnClickUp checks.
		timeIn = Time.time;
		mechController.tutoOverlay.enabled = true;
		mechController.tutoOverlay.DisplayText(text, true);
		mechController.tutoOverlay.ShowValidHand(true);
		mechController.tutoPause = true;
		sprites.Hide(false);
		mechIn = true;
	}
	void OnTriggerExit(Collider collider){
		// The tutorial starts without an entry, so no exit takes mechIn away while it shows.
		if (!tutoStarted || isDone) {
			mechIn = false;
		}
	}
}
