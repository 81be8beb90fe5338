/*
 * Starts a music change and preloads sceneToLoad without activating it. On the first trigger
 * contact it fades the overlay to black, fades the music out and lets the scene activate.
 */
using UnityEngine;
using System.Collections;

public class BlackScreenEndTransition : MonoBehaviour {

	public SpriteRenderer blackScreen;
	public string sceneToLoad;
	public float fadeInSpeed = 20F;
	public float musicTransitionSpeed = 6F;
	private bool triggered = false;
	private AsyncOperation asyncOp;

	// Use this for initialization
	IEnumerator Start () 
	{
		MechMusicManager.Instance.Transition(MechMusicManager.mechMusic.music_W4,2F,false);
		asyncOp = Application.LoadLevelAsync(sceneToLoad);
		asyncOp.allowSceneActivation = false;
		// With activation held, the load never reports done, so this coroutine waits until
		// StopAllCoroutines ends it.
		yield return asyncOp;

	}

	private IEnumerator overlayFadeIn()
	{
		blackScreen.enabled = true;
		float opacity = 0;
		blackScreen.material.SetFloat("_Opacity",opacity);
		
		while(opacity<1)
		{
			// A fadeInSpeed of 20 adds 0.2 per second, about 5 s to full black.
			opacity+= 0.01f*Time.deltaTime*fadeInSpeed;
			blackScreen.material.SetFloat("_Opacity",opacity);
			yield return null;
		}
		MechMusicManager.Instance.StopMusicFade(2);
		asyncOp.allowSceneActivation = true;
		
	}


	void OnTriggerEnter(Collider collider)
	{
		if(!triggered)
		{
			triggered = true;
			StopAllCoroutines();
			StartCoroutine(overlayFadeIn());
		}
	}
}
