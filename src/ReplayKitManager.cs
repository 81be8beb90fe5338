using UnityEngine;
using System.Collections;

/// <summary>
/// ReplayKit manager. Initializes and handles functionality of ReplayKit.
/// </summary>
public class ReplayKitManager : MonoBehaviour
{
	/// <summary>
	/// The mech controller associated.
	/// </summary>
	public MechController mechController;

	/// <summary>
	/// Is the recording already started.
	/// </summary>
	bool started;

	/// <summary>
	/// 4:3 record button instance.
	/// </summary>
	public BoxCollider recordButton43;

	/// <summary>
	/// 16:9 record button instance.
	/// </summary>
	public BoxCollider recordButton169;

	/// <summary>
	/// The time after which ReplayKit UI auto disable.
	/// </summary>
	public float timeBeforeAutoDisable = 5f;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
		// Check if Unity ReplayKit is available
		if (!UnityReplayKit.Instance.IsReplayKitAvailable) {
			Debug.Log ("ReplayKit Unavailable");

			// With no ReplayKit the buttons are hidden and the component disabled before any event
			// is subscribed, so OnDeath and OnEndLevel never run.
			ShowReplayKitUI (false);
			enabled = false;
		} else {
			// started becomes true only when this event arrives, not when StartRecording is
			// called, so StartRecord's guard depends on it.
			UnityReplayKit.Instance.Started += OnReplayStarted;

			if (mechController != null) {
				mechController.OnEndLevelDelayed += OnEndLevel;
				mechController.OnDeathEvent += OnDeath;
			}

			Init ();
		}
	}

	/// <summary>
	/// Initializes this instance.
	/// </summary>
	void Init ()
	{
		// Init runs again after each preview and unpause, so every cycle restarts the auto-hide
		// timer.
		StartCoroutine (AutoDisable());
	}

	void OnEnable ()
	{
		// subscribe on click down event of InputManager
		InputManager.ClickDownEvent += OnClickDown;
	}

	void OnDisable ()
	{
		// unsubscribe from click down event of InputManager
		InputManager.ClickDownEvent -= OnClickDown;
	}

	// Implementation of click down event of InputManager to check if record button has been clicked or not
	void OnClickDown (GameObject go, InputManager.imTouch touch)
	{
		// A click that hit no object arrives as null.
		if (go == null) {
			return;
		}

		// Both button fields must be assigned even if only one layout is used, since each is
		// dereferenced here.
		if (go == recordButton169.gameObject || go == recordButton43.gameObject) {
			StartRecord ();
		}
	}

	/// <summary>
	/// Automatically disables ReplayKit UI.
	/// </summary>
	/// <returns>The disable.</returns>
	IEnumerator AutoDisable () {
		yield return new WaitForSeconds (timeBeforeAutoDisable);

		// If recording began during the wait, OnReplayStarted has already hidden the buttons.
		if (!started) {
			ShowReplayKitUI (false);
		}
	}

	/// <summary>
	/// Starts the record.
	/// </summary>
	public void StartRecord ()
	{
		if (!started) {
			UnityReplayKit.Instance.StartRecording();
		}
	}

	/// <summary>
	/// On replay started.
	/// </summary>
	void OnReplayStarted ()
	{
		started = true;

		ShowReplayKitUI (false);
	}

	/// <summary>
	/// Shows the ReplayKit UI.
	/// </summary>
	/// <param name="value">If set to <c>true</c> value.</param>
	void ShowReplayKitUI (bool value)
	{
		// Only a button active in the hierarchy is toggled; an inactive one keeps its renderer
		// state.
		if (recordButton169.gameObject.activeInHierarchy) {
			recordButton169.GetComponent <Renderer> ().enabled = value;
		}

		if (recordButton43.gameObject.activeInHierarchy) {
			recordButton43.GetComponent <Renderer> ().enabled = value;
		}
	}

	/// <summary>
	/// Raises the death event.
	/// </summary>
	void OnDeath ()
	{
		// A death with no recording running leaves the game and UI untouched.
		if (started) {
			StopRecording ();

			// Recording is stopped and the preview requested before pausing; the preview handler
			// is then hooked for this death only.
			mechController.OnPauseClick();

			UnityReplayKit.Instance.PreviewCompleted += OnReleasePreview;
		}
	}

	/// <summary>
	/// Called when leaving preview.
	/// </summary>
	void OnReleasePreview ()
	{
		// Removed on first call so one death shows the buttons once.
		UnityReplayKit.Instance.PreviewCompleted -= OnReleasePreview;

		// The buttons come back only after the preview closes and the player then unpauses.
		mechController.OnUnpause += OnUnPause;
	}

	/// <summary>
	/// Raises the un pause event.
	/// </summary>
	void OnUnPause ()
	{
		mechController.OnUnpause -= OnUnPause;

		ShowReplayKitUI (true);

		Init ();
	}

	/// <summary>
	/// Raises the end level event.
	/// </summary>
	void OnEndLevel ()
	{
		StopRecording ();
	}

	/// <summary>
	/// Stops the recording.
	/// </summary>
	void StopRecording ()
	{
		if (started) {
			UnityReplayKit.Instance.StopRecordingAndShowPreview();

			// Clearing the flag lets StartRecord begin a fresh recording.
			started = false;
		}
	}
}
