/*
 * Grants outfit unlocks when certain worlds are finished and shows each new item on screen, one
 * per tap. CheckUnlocks writes the unlocked outfits to save data, stores the result, and queues
 * the matching display indices through ShowUnlockItem. That method hides the HUD, subscribes to
 * click input and shows the first item. Each release on the pastille then shows the next queued
 * item. Once the queue is empty, the pastille unsubscribes, restores the HUD and runs the stored
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnlockScreen : MonoBehaviour {

	//Game Object:
	public GameObject hudGO;
	public SpriteRenderer skinSprite;
	public SpriteRenderer powerSprite;
	public RendererGroup sprites;
	public GameObject pastilleGO;
	public ChangeSprite titleSprite;

	public Sprite[] imagesResources;
	public string[] unlockDescriptions;
	public TextMesh unlockDescriptionText;

	private List<int> itemToShow = new List<int>();
	private Action endDlg;

	public void CheckUnlocks(int world, int level, Action endDlg) {

		// Only level 9 grants unlocks, and only in worlds 0, 1, 3, 5 and 6; every other case runs
		// the callback straight away.
		if(level == 9) {
			switch (world) {
				case 0: 
					SavesLoader.data.outfitUnlocked[2] = 1;
					SavesLoader.data.outfitNotif = true;
					SavesLoader.Save();
					// The display index is the save slot minus two, so slot 2 shows image and
					// description 0 and world 6's slots 6 and 7 show 4 and 5.
					ShowUnlockItem(new int[]{0}, endDlg);
					break;
				case 1: 
					SavesLoader.data.outfitUnlocked[3] = 1;
					SavesLoader.data.outfitNotif = true;
					SavesLoader.Save();
					ShowUnlockItem(new int[]{1}, endDlg);
					break;
				case 3: 
					SavesLoader.data.outfitUnlocked[4] = 1;
					SavesLoader.data.outfitNotif = true;
					SavesLoader.Save();
					ShowUnlockItem(new int[]{2}, endDlg);                       
					break;
				case 5: 
					SavesLoader.data.outfitUnlocked[5] = 1;
					SavesLoader.data.outfitNotif = true;
					SavesLoader.Save();
					ShowUnlockItem(new int[]{3}, endDlg);
					break;
				case 6:
					SavesLoader.data.outfitUnlocked[6] = 1;
					SavesLoader.data.outfitUnlocked[7] = 1;
					SavesLoader.data.outfitNotif = true;
					SavesLoader.Save();
					ShowUnlockItem(new int[]{4, 5}, endDlg);
					break;
				default :
					if(endDlg != null)
						endDlg();
					break;
			}
		}
		else {
			if(endDlg != null)
				endDlg();

		}
	}
	
	public void ShowUnlockItem(int[] indexTab, Action endDlg) {
		if(indexTab.Length > 0) {
			hudGO.SetActive(false);
			// AddRange appends, so any items still queued from an earlier call are shown first.
			this.itemToShow.AddRange(indexTab);
			InputManager.ClickDownEvent += OnClickDown;
			this.endDlg = endDlg;
			this.sprites.Hide(false);
			this.ShowNextItem();
		}
		else {
			if(endDlg != null)
				endDlg();
		}
	}

	void OnClickDown(GameObject go, InputManager.imTouch touch) {
		// Ignore if the touch lasts for more than 0.5 seconds.
		new InputManager.imButtonClickUp(touch, OnClickUp, 0.5f);
	}

	void OnClickUp(GameObject go) {
		// Only a release on the pastille advances the queue.
		if(go == pastilleGO)
			this.OnClick();
	}

	public void OnClick() {

		if(this.itemToShow.Count > 0) {
			this.ShowNextItem();
		}
		else {
			InputManager.ClickDownEvent -= OnClickDown;
			hudGO.SetActive(true);
			if(this.endDlg != null)
				this.endDlg();
			
			this.sprites.Hide(true);
			
			this.pastilleGO.GetComponent<Collider>().enabled = false;
		}
	}

	void ShowNextItem() {
		// Items are taken in queue order, and both arrays need an entry at every queued index.
		int i = this.itemToShow[0];
		this.itemToShow.RemoveAt(0);
		this.skinSprite.enabled = true;
		this.skinSprite.sprite = this.imagesResources[i];
		this.powerSprite.enabled = false;
		this.titleSprite.SetSprite(0);
		// The collider is re-enabled for each item because the final tap disables it.
		pastilleGO.GetComponent<Collider>().enabled = true;
		this.unlockDescriptionText.text = this.unlockDescriptions[i];
	}
}
