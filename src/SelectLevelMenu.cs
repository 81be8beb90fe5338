/*
 * Drives the level select screen: eight worlds of level buttons on a horizontally scrolled strip,
 * with lock overlays for worlds 2 to 8. OnEnable splits the saved flat level index into a world
 * and a level, snaps the strip to that world, and applies the saved unlocks and stars through
 * RefreshButtons. A world change comes from dragging, which Update detects through
 * scroll.selectionTarget, or from DecreaseWorld and IncreaseWorld; each raises the static
 * OnWorldChange event. A released click on an unlocked level button starts loading the scene named
 * from its world and its button name.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LockWorld : MonoBehaviour
{
	public GameObject unlock, chaine1, chaine2;
	
	/// <summary>
	/// False hides the chains and deactivates the lock object itself; true shows the chains and
	/// activates it.
	/// </summary>
	public void SetLocked(bool value)
	{
		chaine1.GetComponent<Renderer>().enabled = value;
		chaine2.GetComponent<Renderer>().enabled = value;
		
		transform.gameObject.SetActive(value);
	}
}

public class SelectLevelMenu : MonoBehaviour
{
	public delegate void ChangeWorld();
	public static event ChangeWorld OnWorldChange;

	public SelectionLevelButton[] levelButtonW1;
	public LockWorld lockWorld2;
	public SelectionLevelButton[] levelButtonW2;
	public LockWorld lockWorld3;
	public SelectionLevelButton[] levelButtonW3;
	public LockWorld lockWorld4;
	public SelectionLevelButton[] levelButtonW4;
	public LockWorld lockWorld5;
	public SelectionLevelButton[] levelButtonW5;
	public LockWorld lockWorld6;
	public SelectionLevelButton[] levelButtonW6;
	public LockWorld lockWorld7;
	public SelectionLevelButton[] levelButtonW7;
	public LockWorld lockWorld8;
	public SelectionLevelButton[] levelButtonW8;
	public ExtandBar[] extand_world1;
	public ExtandBar[] extand_world2;
	public ExtandBar[] extand_world3;
	public ExtandBar[] extand_world4;
	public ExtandBar[] extand_world5;
	public ExtandBar[] extand_world6;
	public ExtandBar[] extand_world7;
	public ExtandBar[] extand_world8;
		
	
	/// <summary>
	/// Builds a fresh array on every get, gathering the eight per-world arrays indexed by world
	/// 0..7.
	/// </summary>
	public ExtandBar[][] extands
	{
		get
		{
			return new ExtandBar[][] { extand_world1, extand_world2,  extand_world3,  extand_world4,  extand_world5,  extand_world6,  extand_world7,  extand_world8};
		}
	}
	
	public SelectionLevelButton[][] levelButtons
	{
		get
		{
			return new SelectionLevelButton[][] { levelButtonW1, levelButtonW2,  levelButtonW3,  levelButtonW4,  levelButtonW5,  levelButtonW6,  levelButtonW7,  levelButtonW8};
		}
	}
	
	public LockWorld[] lockWorlds
	{
		// World 1 has no lock, so lockWorlds[w - 1] belongs to zero-based world w. RefreshButtons
		// relies on this offset.
		get{ return new LockWorld[] {lockWorld2, lockWorld3, lockWorld4, lockWorld5, lockWorld6, lockWorld7, lockWorld8 }; }
	}

	public Transform paralaxFar, paralaxFront;
	public Transform scrollabeItem;
	public HorizontalScrolling scroll;
	private float lastScrollPosition;
	
	
	private int _currentWorldView;

	public int currentWorldView
	{
		get { return _currentWorldView; }
		// Every assignment also refreshes the left and right navigation arrows.
		set
		{ 
			_currentWorldView = value;
			UpdateNavWorldButton();
		}
	}

	
	public int currentWorld;
	public int currentLevel;
	public int lastUnlockedLevel;
	public int lastUnlockedWorld;

	
	public GameObject[] ignore;
	
	
	private void OnEnable()
	{
		if (!GamepadManager.Instance.GamepadConnected)
		{
			FrontMenu.Instance.ShowBackButton(true, true);
			// OnBack is hooked only when no gamepad is connected; with a gamepad,
			// SelectionLevelGamepadControl calls OnBack itself.
			FrontMenu.backCallBack += OnBack;
		}
		else
		{
			FrontMenu.Instance.ShowBackButton(false, false);
		}

		FrontMenu.Instance.ShowOutfitButton(true, true);
		FrontMenu.Instance.ShowOptionButton(false, false);

		InputManager.ClickDownEvent += OnLocalClickDown;

		FrontMenu.outfitCallBack += OnOutfit;

		FrontMenu.Instance.menuMode = true;
		NavigateWorldMenu.leftCallBack += DecreaseWorld;
		NavigateWorldMenu.rightCallBack += IncreaseWorld;
		UpdateNavWorldButton();

		MechMusicManager.Instance.Transition(MechMusicManager.mechMusic.selection_menu, 1);

		currentLevel = SavesLoader.data.currentLevel;
		currentWorld = 0;
		
		scroll.ignoreGameObject = ignore;
		
		// Splits the flat saved index into a world and a level: with a LEVEL_COUNT of 10, level 23
		// becomes world 2, level 3.
		while (currentLevel >= SavesLoader.LEVEL_COUNT)
		{
			currentLevel -= SavesLoader.LEVEL_COUNT;
			currentWorld++;	
		}
		
		// This is set before SelectWorld, so Update finds selectionTarget equal to
		// currentWorldView and raises no world change on the first frame.
		currentWorldView = currentWorld;
		
		SelectWorld(currentWorld);
		
		RefreshButtons();
	}
	
	private void OnDisable()
	{
		InputManager.ClickDownEvent -= OnLocalClickDown;
		FrontMenu.backCallBack -= OnBack;
		FrontMenu.outfitCallBack -= OnOutfit;
		NavigateWorldMenu.leftCallBack -= DecreaseWorld;
		NavigateWorldMenu.rightCallBack -= IncreaseWorld;
	}
	
	private void OnLocalClickDown(GameObject go, InputManager.imTouch touch)
	{
		// Clicks on ignored objects, or on anything without a SelectionLevelButton, start no
		// click-up tracking.
		foreach (GameObject igno in ignore)
		{
			if (igno.Equals(go))
				return;
		}
		
		SelectionLevelButton selectionLevelButton = null;
		
		if (go != null)
			selectionLevelButton = go.GetComponent<SelectionLevelButton>();
		
		if (selectionLevelButton != null)
			new InputManager.imButtonClickUp(touch, OnClickUp, selectionLevelButton.GetComponent<PressedEffect>().viewportCancelPressed);
	}
	
	private void OnClickUp(GameObject go)
	{
		if (go != null)
		{
			// Searches the buttons of every world; the matching indexes become LoadLevel's world
			// and level.
			for (int i = 0; i < levelButtons.Length; i++)
			{
				for (int j = 0; j < levelButtons[i].Length; j++)
				{
					if (go == levelButtons[i][j].gameObject)
					{
						LoadLevel(i, j);
					}
				}
			}
		}
	}
	
	public void LoadLevel(int worldIndex, int levelIndex)
	{
		if (!levelButtons[worldIndex][levelIndex].locked)
		{
			// Scene names are the one-based world, a dash and the button's object name: world
			// index 0 with a button named 4 gives 1-4.
			if (LoadingScript.TransitionLoading((worldIndex + 1) + "-" + levelButtons[worldIndex][levelIndex].name))
			{
				if (!GamepadManager.Instance.GamepadConnected)
				{
					FrontMenu.Instance.ShowBackButton(false, true);
				}

				FrontMenu.Instance.ShowOutfitButton(false, true);
				FrontMenu.Instance.ShowOptionButton(false, true);
			}
		}
    }
	
	public void OnBack()
	{
		if (LoadingScript.TransitionLoading("Menu"))
		{
			if (!GamepadManager.Instance.GamepadConnected)
				FrontMenu.Instance.ShowBackButton(false, true);
			FrontMenu.Instance.ShowOutfitButton(false, true);
			FrontMenu.Instance.ShowOptionButton(false, true);
			ExtandBackWorldButtons(scroll.GetCurrentItem());
		}
	}
	
	private void OnOutfit()
	{
		if (LoadingScript.TransitionLoading("Outfit"))
		{
			ExtandBackWorldButtons(scroll.GetCurrentItem());
			// Stores this scene so that OutfitMenu.OnBack returns here instead of to Menu.
			FrontMenu.Instance.lastScene = Application.loadedLevelName;
		}
	}
	
	private void Update()
	{
		float scrollPosition = scrollabeItem.localPosition.x;
		if (scrollPosition != lastScrollPosition)
		{
			// Both layers move in proportion to the strip offset divided by padding. With a
			// padding of 35 and x = -70, the far layer moves to -80 and the front layer to -160,
			// so the front layer moves twice as far.
			paralaxFar.localPosition = new Vector3(scrollPosition / scroll.padding * 40, paralaxFar.localPosition.y, paralaxFar.localPosition.z);
			paralaxFront.localPosition = new Vector3(scrollPosition / scroll.padding * 80, paralaxFront.localPosition.y, paralaxFront.localPosition.z);
		}
		lastScrollPosition = scrollabeItem.localPosition.x;
		
		// A drag that settles on another world makes it the world in view.
		if (scroll.selectionTarget != currentWorldView)
		{
			currentWorldView = scroll.selectionTarget;
			ExtandWorldButtons(currentWorldView);
			if (OnWorldChange != null)
				OnWorldChange();
		}
	}
	
	private void BlobOnLevel(int world, int level, bool e)
	{
		if (!GamepadManager.Instance.GamepadConnected)
			levelButtons[world][level].blobEffect.enabled = e;
	}
	
	private void ExtandWorldButtons(int world)
	{
		if (world >= extands.Length)
			return;
		
		ExtandBar[] tmp = extands[world];
		for (int i = 0; i < tmp.Length; i++)
			tmp[i].DoExtand();
	}
	
	private void ExtandBackWorldButtons(int world)
	{
		ExtandBar[] tmp = extands[world];
		for (int i = 0; i < tmp.Length; i++)
			tmp[i].DoBackExtand();
	}
	
	public void SelectWorld(int world)
	{
		// Snaps without animation, 35 units per world. It also sets selectionTarget to the same
		// world, so Update sees no drag.
		scroll.Items.transform.localPosition = new Vector3(world * -35, 0, scroll.Items.transform.localPosition.z);
		scroll.selectionTarget = world;
		ExtandWorldButtons(world);
	}


	public void RefreshButtons()
	{
		// Both trackers are overwritten in scan order. They end at the last unlocked world and the
		// last unlocked level index found, and the blob is turned on for that button.
		lastUnlockedLevel = 0;
		lastUnlockedWorld = 0;
		for (int world = 0; world < levelButtons.Length; world++)
		{
			for (int level = 0; level < levelButtons[world].Length; level++)
			{
				if (SavesLoader.data.worldArray[world].levelArray[level].unlocked)
				{
					lastUnlockedLevel = level;
					levelButtons[world][level].EnableLockMode(false);
					levelButtons[world][level].SetStarCount(SavesLoader.data.worldArray[world].levelArray[level].GetStarCount());
				}
				else
				{
					levelButtons[world][level].EnableLockMode(true);
				}
			}
			
			if (SavesLoader.data.worldArray[world].unlocked)
			{
				lastUnlockedWorld = world;

				// World 0 has no lock entry. Only unlocks are applied here, so a lock hidden
				// earlier stays hidden.
				if (world != 0)
					lockWorlds[world - 1].SetLocked(false);
			}
		}

		BlobOnLevel(lastUnlockedWorld, lastUnlockedLevel, true);
	}
	
	public void DecreaseWorld()
	{
		// The guard at 0 here, and at the last world in IncreaseWorld, means SelectWorld and the
		// event fire only on a real change.
		if (currentWorldView > 0)
		{
			currentWorldView--;
			SelectWorld(currentWorldView);
			
			if (OnWorldChange != null)
				OnWorldChange();
		}
	}
	
	public void IncreaseWorld()
	{
		if (currentWorldView < levelButtons.Length - 1)
		{
			currentWorldView++;
			SelectWorld(currentWorldView);
			
			if (OnWorldChange != null)
				OnWorldChange();
		}
	}

	public void UpdateNavWorldButton()
	{
		NavigateWorldMenu.Instance.ShowLeftButton(currentWorldView != 0);
		NavigateWorldMenu.Instance.ShowRightButton(currentWorldView < levelButtons.Length - 1);
	}
}
