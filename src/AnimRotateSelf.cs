/*
 * Plays a rotation clip on the required Animation component. Whenever the mech controller reports
 * a death, it restarts the clip from its first frame and resets the rotation.
 */
using UnityEngine;

[RequireComponent (typeof(Animation))]
public class AnimRotateSelf : MechMonoBehaviour
{
	public AnimationClip animRotation;
	public float animationSpeed = 1f;
	
	#region PublicMethods

	/// <summary>
	/// Changes the speed only if a state for the clip exists; the value holds until OnEnable sets
	/// animationSpeed again.
	/// </summary>
	public void SetAnimationSpeed(float animSpeed)
	{
		if(this.GetComponent<Animation>()[animRotation.name] != null)
		{
			this.GetComponent<Animation>()[animRotation.name].speed = animSpeed;
		}
	}

	#endregion

	private void OnEnable ()
	{
		if(mechController != null)
		{
			mechController.OnDeathEvent += onMechDeath;
		}

		// The clip is added only when the component holds no clips at all. The lines below then
		// look it up by the clip's own name.
		if(this.GetComponent<Animation> ().GetClipCount () == 0)
		{
			this.GetComponent<Animation> ().AddClip (animRotation, animRotation.name);
		}
		
		this.GetComponent<Animation> ()[animRotation.name].speed = animationSpeed;
		this.GetComponent<Animation> ().Play (animRotation.name);
	}

	private void OnDisable()
	{
		if(mechController != null)
		{
			mechController.OnDeathEvent -= onMechDeath;
		}
	}

	private void onMechDeath()
	{
		this.GetComponent<Animation> ()[animRotation.name].normalizedTime = 0;
		this.GetComponent<Animation> ().Play (animRotation.name);
		transform.rotation = Quaternion.identity;
	}

	private void OnDrawGizmos()
	{
		Color col = Color.cyan;
		col.a = 0.4f;
		
		Gizmos.color = col;
		Gizmos.DrawSphere(transform.position,0.5f);
	}
}
