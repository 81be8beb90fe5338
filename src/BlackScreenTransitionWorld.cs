/*
 * On the first trigger contact, fades the overlay to black, waits one second and swaps parallax1
 * for parallax2. It then fades back out while Transition switches the music to worldMusic2. The
 * fade out runs as its own coroutine, started from the end of the fade in.
 */
using UnityEngine;
using System.Collections;

public class BlackScreenTransitionWorld : MonoBehaviour {

	public SpriteRenderer blackScreen;
	public MechMusicManager.mechMusic worldMusic2;
	public GameObject parallax1;
	public GameObject parallax2;
	public float fadeInSpeed = 20F;
	public float fadeOutSpeed = 20F;
	public float musicTransitionSpeed = 6F;
	private bool triggered = false;

	private IEnumerator overlayFadeIn()
	{
		blackScreen.enabled = true;
		float opacity = 0;
		blackScreen.material.SetFloat("_Opacity",opacity);
		
		while(opacity<1)
		{
			// Opacity gains 0.01 × fadeInSpeed per second, so the default 20 gives about 5 s per
			// fade; the fade out mirrors it with fadeOutSpeed.
			opacity+= 0.01f*Time.deltaTime*fadeInSpeed;
			blackScreen.material.SetFloat("_Opacity",opacity);
			yield return null;
		}
		yield return new WaitForSeconds(1F);

		parallax1.SetActive(false);
		parallax2.SetActive(true);
		StartCoroutine(overlayFadeOut());
		MechMusicManager.Instance.Transition(worldMusic2,6F,false);
	}

	private IEnumerator overlayFadeOut()
	{
		blackScreen.enabled = true;
		float opacity = 1;
		blackScreen.material.SetFloat("_Opacity",opacity);
		
		while(opacity>0)
		{
			opacity-= 0.01f*Time.deltaTime*fadeOutSpeed;
			blackScreen.material.SetFloat("_Opacity",opacity);
			yield return null;
		}
		blackScreen.enabled = false;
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
