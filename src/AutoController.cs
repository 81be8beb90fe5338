/*
 * Drives the mech through a scripted list of axis inputs, then fades to black. When sceneToLoad is
 * set, it then lets a preloaded scene activate. Start fades the overlay out, registers
 * SpecialControlMech on the mech's specialInputControls, runs each action in order, and finally
 * stops the camera and fades in.
 */
using UnityEngine;
using System.Collections;

public class AutoController : MonoBehaviour {

	public SpriteRenderer blackScreen;
	public MechController mech;
	[System.Serializable]
	public class mechanicAction
	{
		public float vertixalAxis;
		public float horizontalAxis;
		public float duration;
	}
	public mechanicAction[] actionTab;
	private float lastActionTime;
	private float hAxis;
	private float vAxis;
	private AsyncOperation asyncOp;
	public string sceneToLoad = string.Empty;


	// Use this for initialization
	private IEnumerator Start () 
	{
		StartCoroutine(overlayFadeOut());
		mech.specialInputControls += SpecialControlMech;
		if(sceneToLoad!=string.Empty)
		{
			asyncOp = Application.LoadLevelAsync(sceneToLoad);
			asyncOp.allowSceneActivation = false;
		}
		for (int i = 0; i < actionTab.Length; i++) 
		{
			// Each action finishes, plus one extra frame, before the next begins.
			yield return StartCoroutine(doAction(actionTab[i]));
			yield return null;
		}
		mech.mechCameraBehaviour.HmoveSpeed = 0F;
		mech.mechCameraBehaviour.VmoveSpeed = 0F;
		StartCoroutine(overlayFadeIn());
	}

	private IEnumerator overlayFadeOut()
	{
		blackScreen.enabled = true;
		float opacity = 1;
		blackScreen.material.SetFloat("_Opacity",opacity);
		
		while(opacity>0)
		{
			// Opacity drops 0.3 per second, so the fade out takes about 3.3 s; the fade in below
			// gains 0.6 per second and takes about 1.7 s.
			opacity-= 0.01f*Time.deltaTime*30;
			blackScreen.material.SetFloat("_Opacity",opacity);
			yield return null;
		}
		blackScreen.enabled = false;
	}

	private IEnumerator overlayFadeIn()
	{
		blackScreen.enabled = true;
		float opacity = 0;
		blackScreen.material.SetFloat("_Opacity",opacity);
		
		while(opacity<1)
		{
			opacity+= 0.01f*Time.deltaTime*60;
			blackScreen.material.SetFloat("_Opacity",opacity);
			yield return null;
		}
		if(sceneToLoad!=string.Empty)
		{
			asyncOp.allowSceneActivation = true;
		}
	}

	void SpecialControlMech () 
	{
		// Reads the axes that doAction writes into mech.hAxis and mech.vAxis.
		mech.UpdateState(mech.hAxis,mech.vAxis);
		// update location and speed of the mech 
		mech.moveController.UpdateMoves(mech.hAxis);
		mech.jumpController.UpdateJump(mech.vAxis);
		
		// then update the animation with new direction and speed
		mech.UpdateSprite();
	}

	private IEnumerator doAction(mechanicAction action)
	{
		lastActionTime = Time.time;
		vAxis = action.vertixalAxis;
		hAxis = action.horizontalAxis;
		// A positive duration rewrites the axes every frame for that many seconds. A negative one
		// removes this input hook for -duration seconds, so -1.5 pauses it for 1.5 s. Zero sets
		// the axes once and moves straight on, leaving them set until a later action changes them.
		if(action.duration > 0)
		{
			float currentTime =0;
			while(currentTime < action.duration)
			{
				mech.vAxis =  action.vertixalAxis;
				mech.hAxis = action.horizontalAxis;
				yield return null;
				currentTime += Time.deltaTime;
			}
		}
		else if(action.duration<0)
		{
			mech.specialInputControls -= SpecialControlMech;
			yield return new WaitForSeconds(-action.duration);
			mech.specialInputControls += SpecialControlMech;
		}
		else
		{
			mech.vAxis =  action.vertixalAxis;
			mech.hAxis = action.horizontalAxis;
		}
	}
}
