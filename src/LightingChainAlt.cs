/*
 * Lighting chain whose source animators alternate between on and off. The behaviour coroutine sets
 * every animator from activeStart and waits startDelay. It then flips the animators each time more
 * than altPulsationTime of unpaused time has passed, and on other frames copies their Idle or
 * Active state into isActive and blinkingObject. StartEffect restarts that cycle; it runs from
 * Start, on mech death, and from TriggerArea, which calls it by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LightingChainAlt : LightingChain
{
    public Animator[] SourceAnimators = null;
    public GameObject blinkingObject = null;

    public float startDelay = 0;
    public float altPulsationTime = 2f;
    public bool activeStart = false;
    public bool isActive = false;

    private MechSoundsManager.Sound _source1Sound = null;
    private MechSoundsManager.Sound _source2Sound = null;

    private MechSoundsManager.Sound source1Sound
    {
        get
        {
            if (_source1Sound == null)
                _source1Sound = MechSoundsManager.Instance.AddSoundAt(MechSoundsManager.mechSounds.light_chain_alt_source, SourceAnimators[0].transform, true);
            return _source1Sound;
        }
    }
	
	private MechSoundsManager.Sound source2Sound
    {
        get
        {
			if(_source2Sound == null)
                _source2Sound = MechSoundsManager.Instance.AddSoundAt(MechSoundsManager.mechSounds.light_chain_alt_source, SourceAnimators[1].transform, true);
			return _source2Sound;
        }
    }

    /// <summary>
    /// These are compared against fullPathHash, so they match only states named Idle and Active on
    /// the Base layer.
    /// </summary>
    public static int activeHash = Animator.StringToHash("Base.Active");
    public static int idleHash = Animator.StringToHash("Base.Idle");

    protected override void Start()
    {
        base.Start();

		mechController.OnDeathEvent += onMechDeath;

		StartEffect ();
    }

	public void StartEffect ()
	{
		// Stopping first keeps only one cycle running when the effect is restarted.
		StopAllCoroutines ();
		StartCoroutine ("behaviour");
	}

	public void StopEffect ()
	{
	}

	void onMechDeath ()
	{
		StartEffect ();
	}

    IEnumerator behaviour()
    {
        isActive = activeStart;
        blinkingObject.SetActive(isActive);
        foreach (var anim in SourceAnimators)
        {
            anim.SetBool("Active", isActive);
            anim.SetTrigger("ForceState");
        }

        yield return new WaitForSeconds(startDelay);

        float currentTime = 0;


        // Runs until the component is disabled; paused frames neither count time nor switch.
        while (this.enabled)
        {			
			if (!mechController.pause)
			{
	            // The switch is based on the last mirrored isActive; the animators' new states
	            // then update isActive on later frames.
	            if (currentTime > altPulsationTime)
	            {
	                foreach (var anim in SourceAnimators)
	                {
	                    anim.SetBool("Active", !isActive);
	                    anim.SetTrigger("Switch");
	                }
	                currentTime = 0;
	            }
	            else
	            {
	                // With several animators, the last one in the array decides isActive; a state
	                // that is neither Idle nor Active leaves isActive unchanged.
	                foreach (var anim in SourceAnimators)
	                {
	                    if (anim.GetCurrentAnimatorStateInfo(0).fullPathHash == idleHash)
	                    {
	                        isActive = false;
	                    }
	                    else if (anim.GetCurrentAnimatorStateInfo(0).fullPathHash == activeHash)
	                    {
	                        isActive = true;
	                    }
	                }
	                if (blinkingObject.activeSelf != isActive)
	                {
	                    blinkingObject.SetActive(isActive);
	                }
	                currentTime += Time.deltaTime;
	            }
			}

            yield return null;
        }

    }
}
