/*
 * Runs the outfit picker, a row of outfit figures slid sideways 30 units per outfit so one sits in
 * view. OnEnable repairs the saved unlocks, puts each figure in its holder and snaps the row to
 * the saved outfit. Arrow clicks move itemTargetPos and currentSkin. Update eases the row toward
 * that target and saves the outfit once the row settles on one with status 1. Leaving goes through
 * LoadingScript transitions: to the shop when a figure with status 0 is clicked, or back to the
 * previous scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutfitMenu : MonoBehaviour
{
	public SpriteRenderer[] outfitMechSkin;
	public OutfitSkin[] outfitMechAnimator;
	public Transform Items;
	public Transform[] holders;
	public TreadMillEffect treadMillEffect;
	
	public GameObject nextButton;
	public GameObject prevButton;
	
	public ExtandBar[] extands;
	
	private Vector3 itemTargetPos;
	/// <summary>
	/// Index of the outfit in view. The arrow guards in OnClickUp keep it within 0..7, and the row
	/// offset is -30 per index.
	/// </summary>
	private int currentSkin = 0;
	
	private void OnEnable()
	{
		// Outfits 0 and 1 are forced to status 1 here, so the fallback to outfit 0 below always
		// lands on one with status 1.
		if (SavesLoader.data.outfitUnlocked[0] != 1)
			SavesLoader.data.outfitUnlocked[0] = 1;	
		
		if (SavesLoader.data.outfitUnlocked[1] != 1)
			SavesLoader.data.outfitUnlocked[1] = 1;
			
		// A saved outfit whose status is anything but 1 is replaced by outfit 0.
		if (SavesLoader.data.outfitUnlocked[SavesLoader.data.outfit] != 1)
			SavesLoader.data.outfit = 0;
		
		for (int i = 0; i < extands.Length; i++)
			extands[i].DoExtand();
		
		int index = 0;
		// Figure i is placed at the origin of holders[i], so holders needs at least as many
		// entries as outfitMechAnimator. Each figure's look comes from its saved status through
		// SetStatus.
		for (int i = 0; i < outfitMechAnimator.Length; i++)
		{
			outfitMechAnimator[i].SetStatus(SavesLoader.data.outfitUnlocked[i]);
			
			outfitMechAnimator[i].transform.parent = holders[index++];
			outfitMechAnimator[i].transform.localPosition = Vector3.zero;
		}
		
		
		for (int i = 0; i < outfitMechAnimator.Length; i++)
			outfitMechAnimator[i].animator.SetBool("Selected", true);
		
		// Opening the menu clears the outfit notification flag and saves it together with the
		// unlock changes above.
		SavesLoader.data.outfitNotif = false;
		SavesLoader.Save();
		
		currentSkin = SavesLoader.data.outfit;
		// Snaps straight to the saved outfit without animation, then the target is set to the same
		// local position so Update does not slide on open.
		Items.transform.position = new Vector3(-30 * currentSkin, Items.transform.position.y, Items.transform.position.z);
		
		itemTargetPos = Items.transform.localPosition;
		
		UpdateButtons();
		
		// Both handlers are removed in OnDisable; without that, the static events would keep
		// calling this menu after it is disabled.
		InputManager.ClickDownEvent += OnClickDown;
		FrontMenu.backCallBack += OnBack;
		if (!GamepadManager.Instance.GamepadConnected)
			FrontMenu.Instance.ShowBackButton(true, true);
		FrontMenu.Instance.ShowOutfitButton(false, false);
		FrontMenu.Instance.ShowOptionButton(false, false);
 		FrontMenu.Instance.menuMode = true;
	}
	
	private void OnDisable()
	{
		FrontMenu.backCallBack -= OnBack;
		InputManager.ClickDownEvent -= OnClickDown;
	}
	
	private void Update()
	{
		// Each frame closes a fraction of the remaining gap, about 2 * deltaTime. The row slows as
		// it nears the target and never quite reaches it, which is why a distance test follows.
		Items.transform.localPosition = Vector3.Lerp(Items.transform.localPosition, itemTargetPos, Time.deltaTime * 2);
		
		// Within 2.5 units the slide counts as settled. The treadmill runs at -8, and the centred
		// figure is marked Selected on every frame of that state.
		if ((Mathf.Abs(Items.transform.localPosition.x - itemTargetPos.x)) < 2.5f)
		{
			treadMillEffect.treadMillForce = -8;
			treadMillEffect.UpdateAnimationSpeed();
			
			outfitMechAnimator[currentSkin].animator.SetBool("Selected", true);
			
			// Only a status-1 outfit that differs from the saved one is stored. As a result, the
			// achievement call and Save run once per new pick rather than on every settled frame.
			if (SavesLoader.data.outfit != currentSkin && SavesLoader.data.outfitUnlocked[currentSkin] == 1)
			{
				SavesLoader.data.outfit =currentSkin;
				AchievementsManager.Instance.OutfitAchievement(currentSkin);
				SavesLoader.Save();
			}
		}
	}
	
	private void OnShop()
	{
		// The buttons and bars are hidden only when TransitionLoading returns true.
		if (LoadingScript.TransitionLoading("Shop"))
		{
			FrontMenu.Instance.ShowBackButton(false, true);
			FrontMenu.Instance.ShowOptionButton(false, true);
			for (int i = 0; i < extands.Length; i++)
				extands[i].DoBackExtand();
		}
	}
	
	public void OnBack()
	{
		// Returns to the scene stored in lastScene, or to Menu when lastScene is empty.
		if (LoadingScript.TransitionLoading(FrontMenu.Instance.lastScene != string.Empty ? FrontMenu.Instance.lastScene : "Menu"))
		{
			FrontMenu.Instance.ShowBackButton(false, true);
			FrontMenu.Instance.ShowOptionButton(false, true);
			for (int i = 0; i < extands.Length; i++)
				extands[i].DoBackExtand();
		}
	}
	
	private void OnClickDown(GameObject go, InputManager.imTouch touch)
	{
		// The decision waits for the release: InputManager.imButtonClickUp is given this touch and
		// OnClickUp.
		new InputManager.imButtonClickUp(touch, OnClickUp, 0.1f);
	}

	private void OnClickUp(GameObject go)
	{
        // The 7 and 0 bounds keep currentSkin inside the row. A click on a figure with status 0
        // opens the shop instead.
        if (go == nextButton && currentSkin < 7)
            ClickOnNext();
        else if (go == prevButton && currentSkin > 0)
            ClickOnPrev();
        else
        {
            for (int i = 0; i < outfitMechAnimator.Length; i++)
			{
				if (go == outfitMechAnimator[i].gameObject && SavesLoader.data.outfitUnlocked[i] == 0)
				{
					OnShop();
				}
			}
        }
	}
	
    public void ClickOnNext()
    {
        // The target moves 30 units left. From skin 3 at x = -90, the row eases to -120 and
        // currentSkin becomes 4.
        itemTargetPos.x -= 30;
        outfitMechAnimator[currentSkin].animator.SetBool("Selected", false);

        currentSkin++;
        UpdateButtons();
        outfitMechAnimator[currentSkin].animator.SetBool("Selected", false);
    }

    public void ClickOnPrev()
    {
        itemTargetPos.x += 30;
        outfitMechAnimator[currentSkin].animator.SetBool("Selected", false);

        currentSkin--;
        UpdateButtons();
        outfitMechAnimator[currentSkin].animator.SetBool("Selected", false);
        
        // Sliding back sets the treadmill to +8; Update returns it to -8 once the row settles.
        treadMillEffect.treadMillForce = 8;
    	treadMillEffect.UpdateAnimationSpeed();
    }
    
    private void UpdateButtons()
    {
        Renderer prevRenderer = prevButton.GetComponent<Renderer>();
        Renderer nextRenderer = nextButton.GetComponent<Renderer>();

        // Each arrow's renderer is hidden at its end of the range: prev at 0 and next at 7.
        prevRenderer.enabled = !(currentSkin == 0);
        nextRenderer.enabled = !(currentSkin == 7);
    }
}
