using UnityEngine;

/// <summary>
/// While enabled, the camera on this object draws with the given aspect (width / height) whatever
/// the screen's.
/// </summary>
public class ForceAspectRatio : MonoBehaviour
{
	public float aspect = 16f / 9f;

	private void OnEnable()
	{
		GetComponent<Camera>().aspect = aspect;
	}

	private void OnDisable()
	{
		GetComponent<Camera>().ResetAspect();
	}
}
