/*
 * Counts trigger contacts on this body and reports a collision only once contact has lasted
 * validFramesCount physics steps. Trigger enters raise collisions and add to the tracked list, and
 * exits lower them and reset the step count. Colliders switched off through SecureEnable are
 * dropped from both.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
public class BodyColliderScript : MonoBehaviour {

	public int collisions =0 ;
	public int validFramesCount = 0;
	private int  collisionFrameCount = 0;

	[SerializeField]
	List<Collider> colliderList = new List<Collider>();
	
	// Use this for initialization
	void Start () 
	{
		var rigid = GetComponent<Rigidbody> ();
		// A Rigidbody lets trigger events reach this object; making it kinematic with gravity off
		// keeps physics from moving it.
		rigid.isKinematic = true;
		rigid.useGravity = false;

		ColliderExtension.onColliderStateChange += OnColliderStateChange;
	}

	private void OnDestroy()
	{
		ColliderExtension.onColliderStateChange -= OnColliderStateChange;
	}

	private void OnColliderStateChange(Collider collider, bool enabled)
	{
		if(colliderList.Contains(collider) && !enabled)
		{
			colliderList.Remove(collider);

			if(colliderList.Count < collisions)
			{
				collisions = colliderList.Count;
			}
		}
	}

	private void FixedUpdate()
	{
		if(collisions > 0)
		{
			collisionFrameCount ++;
		}
	}

	public bool isCollision()
	{
		// With validFramesCount 3, a contact must last three FixedUpdate steps without any exit
		// before this returns true.
		if(collisions <= 0 || collisionFrameCount<validFramesCount)
		{
			return false;
		}
		return true;
	}

	private void OnTriggerEnter(Collider collider)
	{
		collisions ++;
		colliderList.Add(collider);
	}
	
	private void OnTriggerExit(Collider collider)
	{
		collisions --;
		if(collisions<0)
		{
			collisions=0;
		}
		collisionFrameCount=0;
		colliderList.Remove(collider);
	}

}
