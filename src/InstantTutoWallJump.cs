/*
 * Runs a wall-jump prompt that works like the jump prompt but takes its horizontal push and push
 * duration from fields. Trigger entry shows the text and the jump hand, sets tutoPause and sets
 * the vertical override to 0. Upward input or gamepad A starts forceJumpCoroutine, clears
 * tutoPause, hides the visuals and sets isDone. Death resets the flags, and pause events hide and
 * restore the prompt.
 */
using UnityEngine;
using System.Collections;

public class InstantTutoWallJump : MechMonoBehaviour {
	public Renderer[] sprites;
	public bool isDone = false;
	/// <summary>
	/// Horizontal value the coroutine forces during the jump. The default of 0 holds horizontal
	/// input at zero.
	/// </summary>
	public float xAxisOverride = 0f;
	public bool mechIn = false;
	public bool tutoStarted = false;
	private string text = "Now let's Jump !";
	public bool hideSprite = true;
	public bool canJumpAfter = true;
	/// <summary>
	/// Unpaused seconds the horizontal override lasts before it is reset to 0.
	/// </summary>
	public float overrideDuration = 0.7f;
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
			// Unlike the jump prompt, this does not wait for the overlay to finish typing, so a
			// press during typing completes the prompt at once.
			if(mechController.multiTouchControl.yAxis > 0f || GamepadManager.Instance.GetButtonDown(GamepadManager.Control.A)){
						StartCoroutine(forceJumpCoroutine());
						mechController.tutoPause = false;
						if(hideSprite){
							foreach (Renderer s in sprites) {
								s.enabled = false;
							}
							mechController.tutoOverlay.enabled = false;
						}
						mechController.tutoOverlay.ShowJumpHand(  false);
						isDone = true;
			}
		}
	}
	IEnumerator forceJumpCoroutine()
	{
		mechController.multiTouchControl.xAxisOverride = xAxisOverride;
		if (!canJumpAfter) {
			// Waits for the Jumped or DoubleJumped phase before holding vertical input at -1, so
			// the first jump still goes through.
			while(mechController.jumpController.jumpPhase != JumpController.JumpPhase.Jumped && mechController.jumpController.jumpPhase != JumpController.JumpPhase.DoubleJumped)
				yield return null;
			
			mechController.multiTouchControl.yAxisOverride = -1f;
		}
		float currentTime = 0f;
		// Counts only unpaused time. With overrideDuration 0.7 at 60 fps, about 42 unpaused frames
		// pass before the override is cleared.
		while (currentTime < overrideDuration) {
			yield return null;
			if (!mechController.pause)
				currentTime += Time.deltaTime;
		}
		mechController.multiTouchControl.xAxisOverride = 0f;
	}
	void OnTriggerEnter(Collider collider){
		if (!mechIn && !isDone) {
			tutoStarted = true;
			mechController.tutoOverlay.enabled = true;
			mechController.tutoOverlay.DisplayText(text, false);
			mechController.tutoPause = true;
			mechController.tutoOverlay.ShowJumpHand(  true);
			// Sets the vertical override to 0 so the upward input this prompt waits for can reach
			// yAxis.
			mechController.multiTouchControl.yAxisOverride = 0f;
			foreach(Renderer s in sprites){
				s.enabled = true;
			}
			mechIn = true;
		}
	}
	void OnTriggerExit(Collider collider){
		mechIn = false;
	}
	
}
