/*
 * Sets a collider's enabled flag and then raises a static event, for both true and false. This
 * lets listeners such as BodyColliderScript forget a collider that was switched off.
 */
using UnityEngine;

public static class ColliderExtension
{
	public delegate void OnColliderStateChange(Collider collider, bool enabled);

	public static event OnColliderStateChange onColliderStateChange;

	public static void SecureEnable(this Collider collider, bool enabled)
	{
		collider.enabled = enabled;

		if(onColliderStateChange !=null)
		{
			onColliderStateChange(collider, enabled);
		}
	}
}
