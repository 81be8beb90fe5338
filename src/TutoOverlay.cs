/*
 * Draws the shared tutorial overlay that the prompts reach through mechController.tutoOverlay.
 * Enabling it shows its sprites, extends the guide bars and enables the text button. Disabling it
 * retracts each guide, hides the matching sprite when that retraction finishes, and clears the
 * text lines. DisplayText types text character by character across TextMesh lines, and
 * hasFinishDisplayText reports when typing has ended; prompts check it before accepting input. The
 * Show*Hand methods switch hand sprites and the side filters, and with a gamepad connected they
 * switch only the filters.
 */
using UnityEngine;
using System.Collections;

public class TutoOverlay : MonoBehaviour {
	public Renderer[] sprites;
	public SpriteRenderer runHandRenderer;
	public ExtandBar runHandExtand;
	public CustomAnimBehaviour JumpHandRenderer;
	public CustomAnimBehaviour validHandRenderer;
	public SpriteRenderer[] limitSprites;
	public SpriteRenderer leftFilter;
	public SpriteRenderer rightFilter;
	public SpriteRenderer textFieldContent;
	public ExtandBar[] overlayGuide;
	public BoxCollider textButton;
	/// <summary>
	/// Starts as true, so the overlay reports finished until a DisplayTextCo run begins.
	/// </summary>
	private bool finishDisplayed = true;
	public TextMesh[] textLines;

	void OnEnable()
	{
		for(int i = 0; i < sprites.Length; ++i){
			sprites [i].enabled = true;
		}
		for(int i = 0; i < overlayGuide.Length; ++i){
			overlayGuide[i].DoExtand(null);
		}
		textButton.enabled = true;
	}
	void OnDisable()
	{
		for(int i = 0; i < overlayGuide.Length; ++i){
			// Pairs overlayGuide[i] with sprites[i], so sprites needs at least as many entries as
			// overlayGuide. The local r gives each callback its own renderer.
			Renderer r = sprites[i];
			overlayGuide[i].DoBackExtand(()=> r.enabled = false);
		}
		foreach(TextMesh t in textLines)
			t.text = string.Empty;
		
		textButton.enabled = false;
	}
	public void DisplayText(string text, bool okText = false)
	{
		// Stopping by name first means new text replaces any typing still in progress. Stopping by
		// name works only because the coroutine is started by its string name.
		StopCoroutine ("DisplayTextCo");
		StartCoroutine ("DisplayTextCo", text);
	}
	public void ShowRunHand(bool e)
	{
		// Without a gamepad the run hand shows too, its animation looping while it is shown.
		if(!GamepadManager.Instance.GamepadConnected){
			runHandRenderer.enabled = e;
			if(e){
				StopCoroutine ("runHandAnim");
				StartCoroutine ("runHandAnim");
			}
			leftFilter.enabled = e;
			rightFilter.enabled = e;
		}
		else{
			leftFilter.enabled = e;
			rightFilter.enabled = e;
		}
	}
	/// <summary>
	/// Without a gamepad, this switches the jump hand, the right filter and the limit sprites; with
	/// one, it switches both filters.
	/// </summary>
	public void ShowJumpHand(bool e)
	{

		if(!GamepadManager.Instance.GamepadConnected){
			JumpHandRenderer.spriteR.enabled = e;
			rightFilter.enabled = e;
			foreach (SpriteRenderer t in limitSprites){
				t.enabled = e;
			}
		}
		else{
			leftFilter.enabled = e;
			rightFilter.enabled = e;           
		}
	}
	
	public void ShowValidHand(bool e)
	{
		if(!GamepadManager.Instance.GamepadConnected){
			validHandRenderer.spriteR.enabled = e;
			rightFilter.enabled = e;
			leftFilter.enabled = e;
		}
		else{
			leftFilter.enabled = e;
			rightFilter.enabled = e;
		}
	}
	IEnumerator runHandAnim()
	{
		// Repeats a cycle of extend, wait for the duration, then return to the start position.
		// Because the check runs only at the top, disabling the renderer ends the loop after the
		// current cycle.
		while (runHandRenderer.enabled) {
			runHandExtand.DoExtand(null);
			yield return new WaitForSeconds (runHandExtand.duration);
			runHandExtand.goToStartPos();
		}
	}
	public bool hasFinishDisplayText()
	{
		return finishDisplayed;
	}
	IEnumerator DisplayTextCo(string text){
		finishDisplayed = false;
		char[] charTab = text.ToCharArray (0, text.Length);
		string displayed = string.Empty;
		int line = 0;
		TextMesh current = textLines [line];
		bool fullLine = false;
		for (int i = 0; i < charTab.Length; ++i) {
			displayed += charTab [i];
			// A line counts as full once its rendered width reaches 68% of the text field's width;
			// for a field 2.0 wide, that is at 1.36. The width is read before this character is
			// written, so it reflects the previous step.
			fullLine = current.GetComponent<Renderer>().bounds.size.x >= 0.68 * textFieldContent.bounds.size.x ? true : false;
			// Breaks only at a space, so words are never split. The space itself is dropped, and
			// the next character starts the new line.
			if(fullLine && displayed.EndsWith(" ")){
				displayed = string.Empty;
				line++;
				if(line >= textLines.Length){
					Debug.Log("Not enought lines for tutorial");
					// The rest of the text is dropped and it counts as finished, so prompts waiting
					// for it can still be dismissed.
					finishDisplayed = true;
					yield break;
				}
				current = textLines[line];
			}
			current.text = displayed;
			// Types one character every 0.02 s. A 50-character text takes about 1 s, plus the
			// final 0.1 s, before it reports finished.
			yield return new WaitForSeconds(0.02f);
		}
		yield return new WaitForSeconds(0.1f);
		finishDisplayed = true;
	}
}
