/*
 * Runs timed power-ups from two button slots. A touch is wrapped in an InputManager click-up
 * helper. On release, if the game is not paused and the tapped slot is idle with charges, one
 * charge is spent and saved. ActivePower then starts the effect coroutine named after the slot's
 * powerUp value. Effects wait through WaitForSecondCustom, which counts only unpaused time and
 * ends early once no slot is active, then undo their change. RefreshButtons rebuilds the slots
 * from save data while no power runs.
 */
using UnityEngine;
using System.Collections;

public class PowerUpManager : MechMonoBehaviour {
    public enum powerUp
    {
        speedBoost,
        TVGrab,
        Bouclier,
        InhibitionBoss,
        KillBoss,
        Invincible,
        none
    }

    public PowerUpButton[] buttons;
    public CustomAnimBehaviour powerEffectAnim;
    public BossDepop depopBossPowerPrefab;

    /// <summary>
    /// One flag per slot. Mech death clears them all, which cuts every running effect short at its
    /// next wait check.
    /// </summary>
    public bool[] powerActive = new bool[ 2 ];

    bool poweredUp
    {
        get
        {
            for ( int i = 0; i < powerActive.Length; i++ )
            {
                if ( powerActive[ i ] )
                    return true;
            }
            return false;
        }
    }

	void OnEnable ()
	{
	    InputManager.ClickDownEvent += OnClickDown;
        mechController.OnPreDeathEvent += OnMechDeath;
        mechController.OnShopEnter += OnShopEnter;
        mechController.OnShopExit += OnShopExit;

        RefreshButtons();
    }

    void OnDisable()
    {
        InputManager.ClickDownEvent -= OnClickDown;

        if (mechController != null)
        {
            mechController.OnPreDeathEvent -= OnMechDeath;
            mechController.OnShopEnter -= OnShopEnter;
            mechController.OnShopExit -= OnShopExit;
        }
    }

    void OnMechDeath()
    {
        // desactivate all power up
        for (int i = 0; i < powerActive.Length; i++)
            powerActive[i] = false;
    }

    void OnShopEnter()
    {
        RefreshButtons();
    }

    void OnShopExit()
    {
        RefreshButtons();
    }

    void OnClickDown(GameObject go, InputManager.imTouch touch)
    {
        new InputManager.imButtonClickUp(touch, OnClickUp, 0.5f);
    }

    void OnClickUp(GameObject go)
    {
        if(!mechController.pause && !mechController.tutoPause)
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                // A slot whose power is running ignores further taps.
                if (buttons[i].gameObject == go && !powerActive[i])
                {
                    if (buttons[i].charges > 0)
                    {
                        // One charge is removed from the slot and the saved inventory, and saved
                        // before the effect starts.
                        SavesLoader.data.inventoryPowers[SavesLoader.data.powerUpSelected[i]]--;
                        buttons[i].charges--;
                        SavesLoader.Save();
                        StartCoroutine(ActivePower(i));
                        
                    }
                    else if (buttons[i].currentPower == powerUp.none && mechController.isInShop)
                    {
                        // An empty slot tapped inside the shop only sets the controller's pause
                        // flag.
                        mechController.pause = true;
                    }
                }
            }
        }
    }

    public void RefreshButtons()
    {
        // Skipped while any slot is active; each ending power calls this again from ActivePower,
        // so slot changes wait until the last running effect finishes.
        if ( poweredUp )
            return;

        for ( int i = 0; i < SavesLoader.data.powerUpSelected.Length; i++ )
        {
            // A slot is filled when its saved selection is set and that power's stock is non-zero,
            // e.g. selection 2 with stock 3 gives Bouclier with 3 charges. Otherwise the saved
            // selection is reset to -1, which is not saved here, and the button stays visible only
            // in the shop.
            if (SavesLoader.data.powerUpSelected[i] > -1 && SavesLoader.data.inventoryPowers[SavesLoader.data.powerUpSelected[i]] != 0)
            {
                buttons[i].currentPower = (powerUp)SavesLoader.data.powerUpSelected[i];
                buttons[i].charges = SavesLoader.data.inventoryPowers[SavesLoader.data.powerUpSelected[i]];

                ShowButton( i );
            }
            else
            {
                buttons[i].currentPower = powerUp.none;
                buttons[i].charges = 0;
                SavesLoader.data.powerUpSelected[i] = -1;

                if (mechController.isInShop)
                {
                    ShowButton(i);
                }
                else
                {
                    HideButton(i);
                }
            }
        }
    }

    void ShowButton(int index)
    {
        // Extends unless already extended or extending, and reverses a retraction in progress.
        if (!buttons[index].extand.isExtand && !buttons[index].extand.extanding || buttons[index].extand.extandingBack)
            buttons[index].extand.DoExtand();
    }

    void HideButton(int index)
    {
        // Retracts when extended or still extending, unless already retracting.
        if (buttons[index].extand.isExtand && !buttons[index].extand.extandingBack
                || buttons[index].extand.extanding)
            buttons[index].extand.DoBackExtand();
    }

    IEnumerator ActivePower(int index)
    {
        powerUp power = buttons[index].currentPower;

        buttons[index].inUseAnim.spriteR.enabled = true;
        powerActive[ index ] = true;
        // Starts the coroutine by name, so each power started here needs an IEnumerator method in
        // this class spelled exactly like its enum value.
        yield return StartCoroutine(System.Enum.GetName(typeof(powerUp), power));
        buttons[index].inUseAnim.spriteR.enabled = false;
        powerActive[ index ] = false;

        RefreshButtons();
    }

    IEnumerator speedBoost()
    {
        // set animation
        powerEffectAnim.spriteR.enabled = true;
        powerEffectAnim.indexAnim = 0;

        // A negative moveSpeedOffsetAbs widens the clamp window by 4 on both sides, e.g. -10..10
        // becomes -14..14; the same amount is added back when the wait ends.
        mechController.moveController.moveSpeedOffsetAbs -= 4.0f;

        yield return StartCoroutine(WaitForSecondCustom(5.0f));

        mechController.moveController.moveSpeedOffsetAbs += 4.0f;

        powerEffectAnim.spriteR.enabled = false;
    }

    IEnumerator TVGrab()
    {
        // set animation
        powerEffectAnim.spriteR.enabled = true;
        powerEffectAnim.indexAnim = 1;

        mechController.AimantModeOn();

        yield return StartCoroutine(WaitForSecondCustom(9000.0f));

        powerEffectAnim.spriteR.enabled = false;

        mechController.AimantModeOff();
    }

    IEnumerator Bouclier()
    {
        // set animation
        powerEffectAnim.spriteR.enabled = true;
        powerEffectAnim.indexAnim = 2;

        mechController.killPreventCount += 2;
        // Waits until the kill-prevent count reaches zero or every slot is inactive; the two added
        // points are not removed when the wait ends early.
        while ( mechController.killPreventCount > 0 && poweredUp )
            yield return null;

        powerEffectAnim.spriteR.enabled = false;
    }

    IEnumerator InhibitionBoss()
    {
        // set animation
        powerEffectAnim.spriteR.enabled = true;
        powerEffectAnim.indexAnim = 3;

        bossBehaviour.capa.canUsePower = false;

        yield return StartCoroutine(WaitForSecondCustom(10.0f));

        bossBehaviour.capa.canUsePower = true;

        powerEffectAnim.spriteR.enabled = false;
    }

    IEnumerator KillBoss()
    {
        GameObject portail = Instantiate<GameObject>(depopBossPowerPrefab.gameObject);
        portail.transform.position = mechController.transform.position;
        BossDepop depop = portail.GetComponent<BossDepop>();
        depop.ConstructPortail();

        // set animation
        powerEffectAnim.spriteR.enabled = true;
        powerEffectAnim.indexAnim = 4;
        yield return StartCoroutine(WaitForSecondCustom(3.0f));

        powerEffectAnim.spriteR.enabled = false;
    }

    IEnumerator Invincible()
    {
        powerEffectAnim.spriteR.enabled = true;
        powerEffectAnim.indexAnim = 5;

        mechController.invincible = true;

        yield return StartCoroutine(WaitForSecondCustom(5.0f));

        mechController.invincible = false;

        powerEffectAnim.spriteR.enabled = false;
    }

    /// <summary>
    /// Time is added after each yield, so at least one frame passes; a 5-second wait that spans a
    /// 2-second pause lasts 7 seconds of real time.
    /// </summary>
    IEnumerator WaitForSecondCustom(float seconds)
    {
        float time = 0;
        while (time < seconds && poweredUp)
        {
            yield return null;

            if (!mechController.pause && !mechController.tutoPause)
            {
                time += Time.deltaTime;
            }
        }
    }
}
