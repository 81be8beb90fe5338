/*
 * Runs a tutorial prompt that starts when the mech enters this object's trigger and ends when the
 * player clicks or presses gamepad A. On entry it shows the localized text, the valid hand and its
 * own sprites on the shared overlay, sets tutoPause, and holds the vertical input override at -1.
 * OnClick undoes these steps and sets isDone. Pause and unpause events hide and restore the prompt
 * while it is open. Mech death clears the flags, so the prompt can run again on the next pass.
 */
using UnityEngine;

public class InstantTutoInfo : MechMonoBehaviour 
{
	public SpriteRenderer[] sprites;
	public float waitingTime = 0.5f;
	public bool isDone = false;
	public bool tutoStarted = false;
	public bool mechIn = false;
	
	private string text;
	[Tooltip("ID for current tutorial text for localization")]
	public string textID;

	/// <summary>
	/// Time.time when the mech entered. Clicks count only once waitingTime has passed since then;
	/// for example, an entry at 10.0 s with 0.5 s accepts clicks from just after 10.5 s.
	/// </summary>
	private float timeIn;
	
	void OnEnable()
	{
		mechController.OnDeathEvent += OnMechDeath;
		InputManager.ClickDownEvent += OnClickDown;
		mechController.OnPause += OnMechPause;
		mechController.OnUnpause += OnMechUnpause;

		// The text is fetched only when the localize manager exists; otherwise the text field
		// keeps whatever value it already has.
		if(LocalizeManager.Instance != null){
			text = TutoTextManager.Instance.GetTutoText(textID);
		}
		else{ 
			Debug.LogError("Localize Manager doesn't exist !, Default text are being display"	);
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
		// Hides only a prompt that is open and not finished. Unpause restores it only while
		// tutoPause is still set, and OnClick clears that flag.
		if (tutoStarted && !isDone && mechController.pause) {
			foreach(SpriteRenderer sr in sprites){
				sr.enabled = false;
			}
			mechController.tutoOverlay.enabled = false;
			mechController.tutoOverlay.ShowValidHand(false);
		}
	}
	
	void OnMechUnpause()
	{
		if (tutoStarted && !isDone && mechController.tutoPause) {
			foreach(SpriteRenderer sr in sprites){
				sr.enabled = true;
			}
			mechController.tutoOverlay.enabled = true;
			mechController.tutoOverlay.ShowValidHand(true);
		}
	}
	
	virtual protected void OnClickDown(GameObject go, InputManager.imTouch touch)
	{
		// Every gate must pass: the mech is inside, the game is not paused, waitingTime has
		// passed, the prompt is not done, and the overlay has finished typing.
		if(mechIn && !mechController.pause && timeIn + waitingTime < Time.time  && !isDone && mechController.tutoOverlay.hasFinishDisplayText()){
			OnClick();
		}
	}
	private void OnClick()
	{
		mechController.tutoPause = false;
		foreach(SpriteRenderer sr in sprites){
			sr.enabled = false;
		}
		mechController.tutoOverlay.ShowValidHand(false);
		mechController.tutoOverlay.enabled = false;
		// Sets the vertical override to 0, replacing the -1 that was set on entry.
		mechController.multiTouchControl.yAxisOverride = 0f;
		isDone = true;
	}
	void OnTriggerEnter(Collider collider){
		// mechIn blocks a second start while the mech is still inside, and isDone blocks it after
		// dismissal until death resets the flag.
		if (!mechIn && !isDone) {
			tutoStarted = true;
			timeIn = Time.time;
			mechController.tutoOverlay.enabled = true;
			mechController.tutoOverlay.DisplayText(text, true);
			mechController.tutoOverlay.ShowValidHand(true);
			mechController.tutoPause = true;
			mechController.multiTouchControl.yAxisOverride = -1f;
			foreach(SpriteRenderer s in sprites){
				s.enabled = true;
			}
			mechIn = true;
		}
	}
	void OnTriggerExit(Collider collider){
		// Leaving only clears mechIn, which makes later clicks fail the check in OnClickDown. The
		// prompt's visuals are not touched.
		mechIn = false;
	}

	void Update()
	{
		// The gamepad path skips the timing and text-finished checks; it stops once isDone.
		if (GamepadManager.Instance.GetButtonDown (GamepadManager.Control.A) && tutoStarted && !isDone)
        {
            OnClick();
        }
	}
}
