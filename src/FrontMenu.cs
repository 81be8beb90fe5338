using UnityEngine;

/// <summary>
/// Back, outfit and option buttons laid over every menu. It survives scene loads (a copy in a later
/// scene destroys itself), so lastScene carries across them. Each button is a bar that slides in
/// when shown; a tap released on a shown button raises its event. The option button turns music on
/// or off. In menu mode the gamepad's back raises backCallBack too.
/// </summary>
public class FrontMenu : MonoBehaviour
{
	public delegate void FrontMenuEvent();
	public static event FrontMenuEvent backCallBack;
	public static event FrontMenuEvent outfitCallBack;
	public static event FrontMenuEvent musicCallBack;

	public static FrontMenu Instance;

	public ExtandBar backButton;
	public ExtandBar outfitButton;
	public ExtandBar optionButton;

	// The level's HUD camera, given by MechController; menuMode is false while a level runs.
	public Camera mechCamera;
	public bool menuMode = true;
	// The scene the outfit menu returns to; empty means "Menu".
	public string lastScene = string.Empty;

	private void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
		}
		else
		{
			Instance = this;
			InputManager.ClickDownEvent += OnClickDown;
			DontDestroyOnLoad(gameObject);
		}
	}

	private void OnDestroy()
	{
		if (Instance == this)
			InputManager.ClickDownEvent -= OnClickDown;
	}

	private void Update()
	{
		if (menuMode && GamepadManager.Instance.Back() && backCallBack != null)
			backCallBack();
	}

	public void ShowBackButton(bool show, bool animated)
	{
		Show(backButton, show, animated);
	}

	public void ShowOutfitButton(bool show, bool animated)
	{
		Show(outfitButton, show, animated);
	}

	public void ShowOptionButton(bool show, bool animated)
	{
		Show(optionButton, show, animated);
	}

	// Shown buttons always slide in; hidden ones slide out, or jump back to their start at once.
	private void Show(ExtandBar button, bool show, bool animated)
	{
		if (show)
			button.DoExtand();
		else if (animated)
			button.DoBackExtand();
		else
			button.goToStartPos();
	}

	private bool IsShown(ExtandBar button)
	{
		return (button.isExtand || button.extanding) && !button.extandingBack;
	}

	private void OnClickDown(GameObject go, InputManager.imTouch touch)
	{
		if (menuMode)
			new InputManager.imButtonClickUp(touch, OnClickUp, 0.5f);
	}

	private void OnClickUp(GameObject go)
	{
		if (go == backButton.gameObject && IsShown(backButton))
		{
			if (backCallBack != null)
				backCallBack();
		}
		else if (go == outfitButton.gameObject && IsShown(outfitButton))
		{
			if (outfitCallBack != null)
				outfitCallBack();
		}
		else if (go == optionButton.gameObject && IsShown(optionButton))
		{
			// The music manager listens to musicCallBack and fades its music to the new setting.
			if (SavesLoader.data.musicEnabled)
				MechMusicManager.Instance.DisableMusic();
			else
				MechMusicManager.Instance.EnableMusic();
			if (musicCallBack != null)
				musicCallBack();
		}
	}
}
