using UnityEngine;

/// <summary>
/// Power shop slot; the collider is on only while enabled, so disabled slots take no clicks.
/// </summary>
public class PowerUpShopButton : MonoBehaviour {
	void OnEnable()
	{
		GetComponent<Collider>().enabled = true;
	}

	void OnDisable()
	{
		GetComponent<Collider>().enabled = false;
	}
}
