/*
 * Runs a jump prompt that starts on trigger entry. It shows the text and the jump hand, sets
 * tutoPause, and sets the vertical override to 0. Update then waits for upward input or gamepad A.
 * Once the overlay has finished typing, it starts forceJumpCoroutine, clears tutoPause, hides the
 * visuals and sets isDone. The coroutine forces horizontal movement for 0.7 s of unpaused time
 * and, if jumping afterwards is not allowed, holds vertical input at -1 once the jump is under
 * way. Death resets the flags, and pause events hide and restore the visuals.
 */
using UnityEngine;
using System.Collections;

public class InstantTutoJump : MechMonoBehaviour {
	/// <summary>
	/// The new modifier hides an inherited member that is also named sprites.
	/// </summary>
	public new Renderer[] sprites;
	public bool isDone = false;
	public bool mechIn = false;
	public bool tutoStarted = false;
	/// <summary>
	/// Fallback prompt text, kept when the localize manager is missing.
	/// </summary>
	private string text = "Now let's Jump !";
	/// <summary>
	/// When false, the sprites and the overlay stay enabled after completion, and only the jump
	/// hand is hidden.
	/// </summary>
	public bool hideSprite = true;
	public bool canJumpAfter = true;

	[Tooltip("ID for current tutorial text for localization")]
	public string textID;

	void OnEnable()
	{
		mechController.OnDeathEvent += OnMechDeath;
		mechController.OnPause += OnMechPause;
		mechController.OnUnpause += OnMechUnpause;
		
		if(LocalizeManager.Instance != null){
			text = TutoTextManager.Instance.GetTutoText(textID);
		}
		else{ 
			Debug.LogError("Localize Manager doesn't exist !, Default text are being display");
		}
	}
	
	void OnDisable()
	{
		if (mechController != null) {
			mechController.OnDeathEvent -= OnMechDeath;
			mechController.OnPause -= OnMechPause;
			mechController.OnUnpause -= OnMechUnpause;
		}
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
			foreach(Renderer sr in sprites){
				sr.enabled = false;
			}
			mechController.tutoOverlay.enabled = false;
			mechController.tutoOverlay.ShowJumpHand(false);
		}
	}
	
	void OnMechUnpause()
	{
		if (tutoStarted && !isDone && mechController.tutoPause) {
			foreach(Renderer sr in sprites){
				sr.enabled = true;
			}
			mechController.tutoOverlay.enabled = true;
			mechController.tutoOverlay.ShowJumpHand(true);
		}
	}



	void Update () {
		if(!isDone && tutoStarted){
			// Input is polled every frame, but a press made while the text is still typing does
			// nothing; the player must press again afterwards.
			if(mechController.multiTouchControl.yAxis > 0f || GamepadManager.Instance.GetButtonDown(GamepadManager.Control.A)){
				if(mechController.tutoOverlay.hasFinishDisplayText()){
					StartCoroutine(forceJumpCoroutine());
					mechController.tutoPause = false;
					if(hideSprite){
						foreach (Renderer s in sprites) {
							s.enabled = false;
						}
						mechController.tutoOverlay.enabled = false;
					}
					mechController.tutoOverlay.ShowJumpHand(false);
					isDone = true;
				}
			}
		}
	}
	IEnumerator forceJumpCoroutine()
	{
		// Forces horizontal movement for the length of the jump.
		mechController.multiTouchControl.xAxisOverride = 2f;
		if (!canJumpAfter) {
			// Waits until the jump controller reports the Jumped or DoubleJumped phase, then holds
			// the vertical override at -1 so no further jump input gets through.
			while(mechController.jumpController.jumpPhase != JumpController.JumpPhase.Jumped && mechController.jumpController.jumpPhase != JumpController.JumpPhase.DoubleJumped)
				yield return null;

			mechController.multiTouchControl.yAxisOverride = -1f;
		}
		float currentTime = 0f;
		// Only unpaused frames advance the timer. At 60 fps, frames of about 0.0167 s need about
		// 42 unpaused frames to reach 0.7 s.
		while (currentTime < 0.7f) {
			yield return null;
			if (!mechController.pause)
				currentTime += Time.deltaTime;
		}
		// Setting the horizontal override back to 0 ends the forced movement.
		mechController.multiTouchControl.xAxisOverride = 0f;
	}
	void OnTriggerEnter(Collider collider){
		if (!mechIn && !isDone) {
			tutoStarted = true;
			mechController.tutoOverlay.enabled = true;
			mechController.tutoOverlay.DisplayText(text, false);
			mechController.tutoPause = true;
			mechController.tutoOverlay.ShowJumpHand(  true);
			// Sets the vertical override to 0, so a -1 left by an earlier prompt no longer blocks
			// the upward input this prompt waits for.
			mechController.multiTouchControl.yAxisOverride = 0f;
			foreach(Renderer s in sprites){
				s.enabled = true;
			}
			mechIn = true;
		}
	}
	void OnTriggerExit(Collider collider){
		// Only mechIn is cleared here, so a prompt that has started keeps polling in Update after
		// the mech leaves.
		mechIn = false;
	}
	
}
