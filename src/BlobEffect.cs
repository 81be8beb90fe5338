using UnityEngine;

/// <summary>
/// Pulses the scale around its starting scale while enabled; disabling it restores that scale.
/// </summary>
public class BlobEffect : MonoBehaviour
{
	public float amplitude = 0.1f;
	public float speed = 6;

	private Vector3 baseScale;

	private void Awake()
	{
		baseScale = transform.localScale;
	}

	private void Update()
	{
		transform.localScale = baseScale * (1 + amplitude * Mathf.Sin(Time.time * speed));
	}

	private void OnDisable()
	{
		transform.localScale = baseScale;
	}
}
