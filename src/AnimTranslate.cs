/*
 * Moves the object back and forth between its position and that position plus deltaPos, using a
 * looping legacy clip built in code. Start records the world start position, builds the clip if
 * the Animation component has none, plays it, and hooks the mech controller's death, pause and
 * unpause events. A death, or StartEffect, rewinds the clip and puts the object back at the start.
 */
using UnityEngine;

public class AnimTranslate : MechMonoBehaviour 
{
	public Vector3 deltaPos = Vector3.zero;
	public float animationSpeed = 1F;
	
	private Vector3 startPosition;
	
	private void Start()
	{
		startPosition = transform.position;
		mechController.OnDeathEvent += onMechDeath;
		
		if(this.GetComponent<Animation> ().GetClipCount () == 0)
		{
			GenerateAnimation();
		}

		this.GetComponent<Animation> ().Play ("myClip");
		mechController.OnPause += OnPauseEvent;
		mechController.OnUnpause += OnUnpauseEvent;
	}
	
	public void StartEffect()
	{
		onMechDeath();
	}
	
	public void StopEffect()
	{
		
	}
	
	private void OnPauseEvent()
	{
		GetComponent<Animation>()["myClip"].speed = 0;
	}
	
	private void OnUnpauseEvent()
	{
		// Unpausing always sets speed 1, whatever speed the clip had before the pause.
		GetComponent<Animation>()["myClip"].speed = 1F;
	}
	
	public void GenerateAnimation()
	{
		
		var clip = new AnimationClip();
		// animationSpeed is the full loop length in seconds, with the far point at its half. For
		// example, animationSpeed 2, deltaPos (0, 3, 0) and local y 1 give y = 1 at 0 s, 4 at 1 s
		// and 1 at 2 s; z is never animated.
		float midDuration = animationSpeed/2F;
		
		// The keys go start, start plus deltaPos, then start again, using transform.localPosition
		// at the moment the clip is built.
		clip.SetCurve("", typeof(Transform), "localPosition.x", new AnimationCurve( new Keyframe(0f, transform.localPosition.x), 
		                                                                           new Keyframe(midDuration, transform.localPosition.x+deltaPos.x),new Keyframe(animationSpeed, transform.localPosition.x)));
		
		clip.SetCurve("", typeof(Transform), "localPosition.y", new AnimationCurve( new Keyframe(0f, transform.localPosition.y), 
		                                                                           new Keyframe(midDuration,transform.localPosition.y+deltaPos.y),new Keyframe(animationSpeed, transform.localPosition.y)));
		
		clip.wrapMode = WrapMode.Loop; // Infinite animation
		// The Animation component only plays clips marked legacy.
		clip.legacy = true;
		
		GetComponent<Animation> ().AddClip (clip, "myClip");
	}
	
	private void onMechDeath()
	{
		GetComponent<Animation>()["myClip"].normalizedTime = 0;
		GetComponent<Animation> ().Play ("myClip");
		transform.position = startPosition;
	}
	
	private void OnDrawGizmos()
	{
		Color col = Color.blue;
		col.a = 0.3f;
		
		// Before Start runs, startPosition is still zero, so the path is drawn from the current
		// position instead.
		if (startPosition == Vector3.zero)
		{
			Gizmos.color = col;
			Gizmos.DrawSphere(transform.position,0.5f);
			Gizmos.color = Color.blue;
			Gizmos.DrawLine(transform.position,transform.position+deltaPos);
			Gizmos.color = col;
			Gizmos.DrawSphere(transform.position+deltaPos,0.5f);
		}
		else
		{
			Gizmos.color = col;
			Gizmos.DrawSphere(startPosition,0.5f);
			Gizmos.color = Color.blue;
			Gizmos.DrawLine(startPosition,startPosition+deltaPos);
			Gizmos.color = col;
			Gizmos.DrawSphere(startPosition+deltaPos,0.5f);
		}
	}
}
