/*
 * Shows a run prompt after a delay, not on entry. The Start coroutine counts delayIfNoMove seconds
 * of unpaused time. If the prompt is not done and the mech still has no horizontal input, it shows
 * the text, the valid hand and the sprites and sets tutoPause. Rightward input, gamepad A,
 * joystick movement or a click then completes it through OnClick. Any trigger entry sets isDone
 * and stops the wait. Death resets the flags and restarts the wait.
 */
using UnityEngine;
using System.Collections;

public class InstantTutoRun : MechMonoBehaviour 
{
	public SpriteRenderer[] sprites;
	public bool isDone = false;
	public bool tutoStarted = false;
	/// <summary>
	/// Fallback prompt text, kept when the localize manager is missing.
	/// </summary>
	private string text = "Run";
	public bool hideSprite = true;
	public bool canJumpAfter = true;
	/// <summary>
	/// Unpaused seconds to wait before the prompt appears. With 2 s at 60 fps, that is about 120
	/// unpaused frames.
	/// </summary>
	public float delayIfNoMove = 2f;

	[Tooltip("ID for current tutorial text for localization")]
	public string textID;

	void OnEnable()
	{
		mechController.OnDeathEvent += OnMechDeath;
		mechController.OnPause += OnMechPause;
		mechController.OnUnpause += OnMechUnpause;
		InputManager.ClickDownEvent += OnClickDown;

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
		tutoStarted = false;
		// Start is the only coroutine here, and one restarted with StartCoroutine(Start()) cannot be
		// stopped by name, so all are stopped.
		StopAllCoroutines ();
		StartCoroutine (Start ());
	}
	void OnMechPause()
	{
		if (tutoStarted && !isDone && mechController.pause) {
			foreach(SpriteRenderer sr in sprites){
				sr.enabled = false;
			}
			mechController.tutoOverlay.ShowValidHand(false);
			mechController.tutoOverlay.enabled = false;
		}
	}
	
	void OnMechUnpause()
	{
		if (tutoStarted && !isDone && mechController.tutoPause) {
			foreach(SpriteRenderer sr in sprites){
				sr.enabled = true;
			}
			mechController.tutoOverlay.ShowValidHand(true);
			mechController.tutoOverlay.enabled = true;
		}
	}
	
	virtual protected void OnClickDown(GameObject go, InputManager.imTouch touch)
	{
		// Unlike the info prompt, clicks have no entry delay; the only timing gate is that the
		// overlay has finished typing.
		if(!mechController.pause && tutoStarted && !isDone && mechController.tutoOverlay.hasFinishDisplayText()){
			OnClick();
		}
	}
	private void OnClick()
	{
		// Runs before completion. With canJumpAfter false, the vertical override stays at -1 after
		// the prompt closes.
		LockJumpIfNotAllowed();
		mechController.tutoPause = false;
		// With hideSprite false, completion changes only tutoPause and isDone, and the visuals
		// stay on screen.
		if(hideSprite){
			foreach(SpriteRenderer sr in sprites){
				sr.enabled = false;
			}
			mechController.tutoOverlay.ShowValidHand(false);
			mechController.tutoOverlay.enabled = false;
		}
		isDone = true;
	}
	
	void Update () {
		if(tutoStarted){
			// Checked every frame once the prompt has started. Any positive horizontal input,
			// gamepad A or joystick movement counts as the player running.
			if(mechController.multiTouchControl.xAxis > 0f || GamepadManager.Instance.GetButtonDown(GamepadManager.Control.A) || GamepadManager.Instance.JoysticksMoving()){
				if(mechController.tutoOverlay.hasFinishDisplayText()){
					if(!mechController.pause && !isDone){
						OnClick();
					}
				}
			}
		}
	}
	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine when the object starts, and OnMechDeath
	/// starts it again.
	/// </summary>
	IEnumerator Start(){
		float currentTime = 0f;
		while (currentTime < delayIfNoMove) {
			yield return null;
			if (!mechController.pause)
				currentTime += Time.deltaTime;
		}
		// Shows the prompt only if nothing has completed it or the trigger has not ended it, and
		// the complete horizontal axis reads exactly 0.
		if (!isDone && mechController.GetCompleteXAxis() == 0) {
			mechController.tutoOverlay.ShowValidHand (true);
			tutoStarted = true;
			mechController.tutoOverlay.enabled = true;
			mechController.tutoOverlay.DisplayText (text);
			mechController.tutoPause = true;
			foreach (SpriteRenderer s in sprites) {
				s.enabled = true;
			}
		}
	}
	void OnTriggerEnter(Collider collider){
		// Any collider entering counts as having run far enough: the prompt is marked done and the
		// pending delay is cancelled.
		isDone = true;
		StopAllCoroutines ();
	}
	/// <summary>
	/// Runs once and only sets the vertical lock; it is not a coroutine.
	/// </summary>
	void LockJumpIfNotAllowed()
	{
		if (!canJumpAfter) {
			mechController.multiTouchControl.yAxisOverride = -1f;
		}
	}
}
