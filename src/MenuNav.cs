using UnityEngine;

/// <summary>
/// A menu scene left only by going back to "Menu": FrontMenu's back button (shown without a
/// gamepad) or the gamepad's back, which FrontMenu raises as backCallBack.
/// </summary>
public class MenuNav : MonoBehaviour
{
	private void OnEnable()
	{
		if (!GamepadManager.Instance.GamepadConnected)
			FrontMenu.Instance.ShowBackButton(true, true);
		FrontMenu.Instance.ShowOutfitButton(false, false);
		FrontMenu.Instance.ShowOptionButton(false, false);
		FrontMenu.Instance.menuMode = true;
		FrontMenu.backCallBack += OnBack;
	}

	private void OnDisable()
	{
		FrontMenu.backCallBack -= OnBack;
	}

	public void OnBack()
	{
		if (LoadingScript.TransitionLoading("Menu"))
			FrontMenu.Instance.ShowBackButton(false, true);
	}
}
