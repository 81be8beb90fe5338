/*
 * Enabling the component detaches it and plays the collect animation. HideCollectSprite hides it,
 * puts it back at the miniTV origin and disables it, so the next enable replays the effect.
 */
using UnityEngine;

public class MiniTVCollect : MonoBehaviour {

	public Animator collectAnimator;
	public SpriteRenderer spriteR;
	public Transform miniTV;

	bool needsDestroy = false;

	public void OnEnable()
	{
		transform.parent = null;

		spriteR.enabled = true;
		collectAnimator.enabled = true;
		collectAnimator.SetTrigger("CollectEffect");
		 
	}

    public void HideCollectSprite() 
	{
		collectAnimator.enabled = false;
		spriteR.enabled = false;
		transform.parent = miniTV;
		transform.localPosition = Vector3.zero;

		this.enabled = false;
	}
}
