using UnityEngine;

/// <summary>
/// Items holds one page a child, padding apart along x: page n is in view when Items is at
/// x = -n * padding. A touch not begun on an ignored object drags the pages; on release the
/// nearest page becomes selectionTarget, and Items eases to the target page when not dragged.
/// </summary>
public class HorizontalScrolling : MonoBehaviour
{
	public GameObject Items;
	public float padding = 35;
	public int selectionTarget;
	public GameObject[] ignoreGameObject;
	public float speed = 5;

	private InputManager.imTouch dragTouch;
	private float dragStartX;
	private float itemsStartX;

	private void OnEnable()
	{
		InputManager.ClickDownEvent += OnClickDown;
	}

	private void OnDisable()
	{
		InputManager.ClickDownEvent -= OnClickDown;
	}

	private void OnClickDown(GameObject go, InputManager.imTouch touch)
	{
		if (dragTouch != null || System.Array.IndexOf(ignoreGameObject, go) >= 0)
			return;

		dragTouch = touch;
		dragStartX = WorldX(touch.position);
		itemsStartX = Items.transform.localPosition.x;
		touch.onUp += OnClickUp;
	}

	private void OnClickUp(GameObject go)
	{
		dragTouch = null;
		selectionTarget = GetCurrentItem();
	}

	private void Update()
	{
		Vector3 position = Items.transform.localPosition;
		if (dragTouch != null)
			position.x = itemsStartX + WorldX(dragTouch.position) - dragStartX;
		else
			position.x = Mathf.Lerp(position.x, -selectionTarget * padding, Time.deltaTime * speed);
		Items.transform.localPosition = position;
	}

	/// <summary>
	/// The page nearest to the view.
	/// </summary>
	public int GetCurrentItem()
	{
		return Mathf.Clamp(Mathf.RoundToInt(-Items.transform.localPosition.x / padding), 0, Items.transform.childCount - 1);
	}

	private float WorldX(Vector3 screenPosition)
	{
		return InputManager.Instance.cam.ScreenToWorldPoint(screenPosition).x;
	}
}
