using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Added by SelectionLevelGamepadControl to each level button of the world in view: world and
/// level name the button, and Selected follows the EventSystem selection. Selectables here show no
/// transition, so the selected button pulses (its BlobEffect) instead.
/// </summary>
public class SelectionLvlMng : MonoBehaviour
{
	public int world;
	public int level;
	public bool Selected;

	private BlobEffect blobEffect;

	private void Awake()
	{
		blobEffect = GetComponent<SelectionLevelButton>().blobEffect;
	}

	private void Update()
	{
		Selected = EventSystem.current.currentSelectedGameObject == gameObject;
		blobEffect.enabled = Selected;
	}

	private void OnDestroy()
	{
		// The button may stay while this component goes (another world comes into view).
		if (blobEffect != null)
			blobEffect.enabled = false;
	}
}
