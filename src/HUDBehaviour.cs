/*
 * Drives the HUD's death counter, a bar whose sprites show the level's death count. A death, or
 * the level start, shows the bar briefly. Pause and level end keep the bar out, unpause retracts
 * it, and level end also hides the pause button. The handlers are subscribed in OnEnable and
 * removed in OnDisable.
 */
using UnityEngine;
using System;

public class HUDBehaviour : MechMonoBehaviour {
	public TvCounterHUD miniTVScoreCount;
	public TvCounterHUD bigTVScoreCount;
	
	public Transform miniTVHUDTarget;
	public ExtandBar deathExtand;
	public RendererGroup deathCountSprites;
	public TextMesh deathCounterText;
	
	public GameObject pauseButton;

	public TextMesh timerText;

	void Start () {	
		// Skipped with no controller or while the special-move circuit is active, so no count is
		// flashed at start there.
		if(mechController != null && !mechController.specialMoveCircuit)
		{
			deathCounterText.text = "" + SavesLoader.data.level.deathCount;
			ShowDeathShort();
		}
	}
	
	void OnEnable()
	{
		if(mechController != null)
		{
			mechController.OnDeathEvent += OnMechDeath;
			mechController.OnPause += OnMechPause;
			mechController.OnUnpause += OnMechUnpause;
			mechController.OnEndLevel += OnEndLevel;
		}
		UpdateMoney();
	}
	
	void OnDisable()
	{
		if(mechController != null)
		{
			mechController.OnDeathEvent -= OnMechDeath;
			mechController.OnPause -= OnMechPause;
			mechController.OnUnpause -= OnMechUnpause;
			mechController.OnEndLevel -= OnEndLevel;
		}
	}
	
	void OnMechDeath()
	{
		deathCounterText.text = "" + SavesLoader.data.level.deathCount;
		ShowDeathShort();
	}
	
	void OnMechPause()
	{
		if(!mechController.tutoPause)
		{
			ShowDeathLong();
		}
	}
	
	void OnMechUnpause()
	{
		HideDeath();
	}
	
	void OnEndLevel()
	{
		ShowDeathLong();
		pauseButton.SetActive(false);
	}
	
	void ShowDeathLong()
	{
		// A bar that is out or extending, and not retracting, is left where it is. Instead of
		// extending again, clearEndDelegate is called on it.
		if((deathExtand.isExtand || deathExtand.extanding) && !deathExtand.extandingBack)
		{
			deathExtand.clearEndDelegate();
			return ;
		}
		deathCountSprites.Hide(false);
		deathExtand.DoExtand(null);
	}
	
	void ShowDeathShort()
	{
		// Set before extending, because the retract queued in the completion callback uses this
		// delay. HideDeath sets it to 0 instead.
		deathExtand.backExtandDelay = 3;
		deathCountSprites.Hide(false);
		deathExtand.DoExtand(delegate {
			deathExtand.DoBackExtand(delegate {
				deathCountSprites.Hide(true);
			});
		});
	}
	
	void HideDeath()
	{
		if((deathExtand.isExtand || deathExtand.extanding) && !deathExtand.extandingBack)
		{
			deathExtand.backExtandDelay = 0;
			deathExtand.DoBackExtand(delegate {
					deathCountSprites.Hide(true);
				});
		}
	}

	public void UpdateMoney()
	{
	}
	
	public static string GetTimerFormat(float timer)
	{
		System.TimeSpan timerTime = System.TimeSpan.FromSeconds(timer);
		// Example: 75.37 s gives Minutes 1, Seconds 15 and Milliseconds 370, and 370 * 0.01 = 3.7
		// truncates to the tenths digit 3, giving "1:15:3". Under a minute, 9.5 s gives "  09:5"
		// with two leading spaces.
		if(timerTime.Minutes == 0)
		{
			return "  " + string.Format("{0:00}:{1}",timerTime.Seconds,(int)(timerTime.Milliseconds*0.01f));
		}
		return "" + string.Format("{0}:{1:00}:{2}",timerTime.Minutes,timerTime.Seconds,(int)(timerTime.Milliseconds*0.01f));
	}
}
