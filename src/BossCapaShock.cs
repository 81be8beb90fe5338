/*
 * Gives a boss a charge-and-shock power, run by a state machine in FixedUpdate and two animator
 * callbacks. After cooldown seconds it plays a pre-boost for SB_LaunchTime, raises the boss's
 * moveSpeedBase by speedBoost for waitShockTime, then starts the focus animation. StartBlinking
 * begins the preshock, and after shockBlinkingTime the shock takes the boost back and kills the
 * mech if a ray toward it hits targetLayer within explosionRange; otherwise it shakes the screen
 * and counts a dodge. EndShock returns it to cooldown, as do pops, depops and mech deaths.
 */
using System;
using UnityEngine;

public class BossCapaShock : BossCapa
{
	public					BossBehaviour bossBehaviour;
	[Range(0f, 20f)]		public float speedBoost;
	[Range(0f, 20f)]		public float waitShockTime;
	[Range(0f, 20f)]		public float SB_LaunchTime;
	[Range(0f, 20f)]		public float shockBlinkingTime;
	[Range(0f, 30f)]		public float cooldown;
	/// <summary>
	/// Seconds spent in cooldown, reset on each return to cooldown and on mech death.
	/// </summary>
	public					float lastLaunch;
	public					float explosionRange = 5;
	public					SpriteRenderer sprite;
	public					Animator shockAnimator;
	public					LayerMask targetLayer;
	public					ShakeEffect.shakeOptions shakePreshock;
	public					ShakeEffect.shakeOptions shakeShock;

	private					shockState state;
	/// <summary>
	/// Phase timers, each set to zero when its phase starts.
	/// </summary>
	public					float currentSB_LaunchTime;
	public					float currentwaitShockTime;
	public					float currentshockBlinkingTime;

	private MechSoundsManager.Sound	_walkSound;
	private MechSoundsManager.Sound _preBoostSound;
	private MechSoundsManager.Sound _boostSpeedSound;
	private MechSoundsManager.Sound _preShockSound;
	private MechSoundsManager.Sound _shockSound;
	private MechSoundsManager.Sound _popSound;
	private MechSoundsManager.Sound _depopSound;

	private MechSoundsManager.Sound walkSound
	{
		get
		{
			if (_walkSound == null)
			{
				_walkSound = MechSoundsManager.Instance.AddSoundAt(MechSoundsManager.mechSounds.boss1_walk, transform, true);
			}
			return _walkSound;
		}
	}
	
	private MechSoundsManager.Sound preBoostSound
	{
		get
		{
			if (_preBoostSound == null)
			{
				_preBoostSound = MechSoundsManager.Instance.AddSoundAt(MechSoundsManager.mechSounds.boss1_preboost_speed, transform, true);
			}
			return _preBoostSound;
		}
	}
	
	private MechSoundsManager.Sound boostSpeedSound
	{
		get
		{
			if (_boostSpeedSound == null)
			{
				_boostSpeedSound = MechSoundsManager.Instance.AddSoundAt(MechSoundsManager.mechSounds.boss1_boost_speed, transform, true);
			}
			return _boostSpeedSound;
		}
	}
	
	private MechSoundsManager.Sound preShockSound
	{
		get
		{
			if (_preShockSound == null)
			{
				_preShockSound = MechSoundsManager.Instance.AddSoundAt(MechSoundsManager.mechSounds.boss1_pre_shock, transform, true);
			}
			return _preShockSound;
		}
	}
	
	private MechSoundsManager.Sound shockSound
	{
		get
		{
			if (_shockSound == null)
			{
				_shockSound = MechSoundsManager.Instance.AddSound(MechSoundsManager.mechSounds.boss1_shock, false);
			}
			return _shockSound;
		}
	}

	private MechSoundsManager.Sound popSound
	{
		get
		{
			if (_popSound == null)
			{
				_popSound = MechSoundsManager.Instance.AddSound(MechSoundsManager.mechSounds.boss1_fade_out, false);
			}
			return _popSound;
		}
	}

	private MechSoundsManager.Sound depopSound
	{
		get
		{
			if (_depopSound == null)
			{
				_depopSound = MechSoundsManager.Instance.AddSound(MechSoundsManager.mechSounds.boss1_fade_in, false);
			}
			return _depopSound;
		}
	}


	private void Awake()
	{
		bossBehaviour.OnPop += onBossPop;
		bossBehaviour.OnDepop += onBossDepop;
	}

	private void Start()
	{
		bossBehaviour.mechController.OnDeathEvent += OnMechDeath;
		// A pop also runs OnMechDeath, which returns to cooldown and stops this component's
		// coroutines.
		bossBehaviour.OnPop += OnMechDeath;
		lastLaunch = 0;
	}

	private void OnDestroy()
	{
		if (bossBehaviour != null && bossBehaviour.mechController != null)
		{
			bossBehaviour.mechController.OnDeathEvent -= OnMechDeath;
		}
	}

	private void onBossPop()
	{
		popSound.Play(false);
		state = shockState.cooldown;
	}

	private void onBossDepop()
	{
		depopSound.Play(false);
		// The boost added on entering boost is taken back in shock, which a depop skips.
		if (state >= shockState.boost && state <= shockState.shock)
			bossBehaviour.moveSpeedBase -= speedBoost;
		state = shockState.cooldown;
		// Hides the shock sprite and stops the shake and all power sounds so none carry past the
		// depop.
		sprite.enabled = false;
		ShakeEffect.StopShake();
		walkSound.Stop();
		preBoostSound.Stop();
		boostSpeedSound.Stop();
		preShockSound.Stop();
		shockSound.Stop();
	}

	private void OnMechDeath()
	{
		lastLaunch = 0;
		state = shockState.cooldown;
		// The Reset trigger returns the boss animator from any attack pose.
		bossBehaviour.bossAnimator.SetTrigger("Reset");
		sprite.enabled = false;
		walkSound.Stop();
		preBoostSound.Stop();
		boostSpeedSound.Stop();
		preShockSound.Stop();
		shockSound.Stop();
		StopAllCoroutines();
	}

	private void FixedUpdate()
	{
		if (bossBehaviour.mechController.pause || bossBehaviour.mechController.tutoPause)
			return;
		switch (state)
		{
		case shockState.cooldown:
			// Inside FixedUpdate, Time.deltaTime reads the fixed step.
			lastLaunch += Time.deltaTime;
			walkSound.Play(false);
			if (lastLaunch > cooldown)
			{
				lastLaunch = 0;
				state = shockState.ready;
			}
			break;
		case shockState.ready:
			// Stays ready until canUsePower is true, then starts at once with no range or view
			// check.
			if (canUsePower == false)
				return;
			bossBehaviour.bossAnimator.SetTrigger("PreAcceleration");
			currentSB_LaunchTime = 0;
			state = shockState.preboost;
			
			// The walking sound fades over 0.5 seconds as the pre-boost sound starts.
			walkSound.StopFade(0.5f);
			preBoostSound.Play(true);
			break;
		case shockState.preboost:
			if (currentSB_LaunchTime < SB_LaunchTime)
			{
				currentSB_LaunchTime += Time.fixedDeltaTime;
			}
			else
			{
				state = shockState.boost;
				bossBehaviour.bossAnimator.SetTrigger("Acceleration");
				// Undone in the shock state, or by a depop before it; a mech death resets the base
				// speed in BossBehaviour.
				bossBehaviour.moveSpeedBase += speedBoost;
				currentwaitShockTime = 0;
				
				preBoostSound.StopFade(0.5f);
				boostSpeedSound.Play(true);
			}
			break;
		case shockState.boost:
			if (currentwaitShockTime < waitShockTime)
			{
				currentwaitShockTime += Time.fixedDeltaTime;
			}
			else
			{
				
				sprite.enabled = true;
				boostSpeedSound.StopFade(1.5f);
				
				// focus has no case below, so nothing advances until the animator calls
				// StartBlinking.
				shockAnimator.SetTrigger("Focus");
				state = shockState.focus;
			}
			break;
		case shockState.preshock:
			if (currentshockBlinkingTime < shockBlinkingTime)
			{
				currentshockBlinkingTime += Time.fixedDeltaTime;
			}
			else
			{
				state = shockState.shock;
				
				preBoostSound.StopFade(0.5f);
			}
			break;
		case shockState.shock:
			// Runs for one step only, since it moves to finish at its end.
			bossBehaviour.bossAnimator.SetTrigger("Acceleration");
			sprite.enabled = true;
			preShockSound.StopFade(0.5f);
			shockSound.Play(true);
			
			shockAnimator.SetTrigger("Explosion");
			bossBehaviour.moveSpeedBase -= speedBoost;
			// The ray starts at the boss and runs toward the mech for explosionRange; e.g. with
			// range 5 a targetLayer collider 4 units away is hit and the mech dies.
			if (Physics.Raycast(new Ray(transform.position, bossBehaviour.mechController.transform.position - transform.position), explosionRange, targetLayer))
			{
				bossBehaviour.mechController.Kill();
			}
			else
			{
				ShakeEffect.StartShake(shakeShock);
				// A shock that misses is counted in the saved data.
				SavesLoader.data.ach_DODGECOUNT++;
			}
			state = shockState.finish;
			break;
		// finish waits for EndShock.
		case shockState.finish:
			break;
		}
	}
	/// <summary>
	/// this method is called by shock animator
	/// </summary>
	public void StartBlinking()
	{
		if (state == shockState.focus)//avoid momentarily call
		{
			sprite.enabled = false;
			bossBehaviour.bossAnimator.SetTrigger("Blinking");
			// The preshock shake is given the blinking duration so both end together.
			ShakeEffect.StartShake(shakePreshock.setTime(shockBlinkingTime));
			state = shockState.preshock;

			boostSpeedSound.Stop();
			preShockSound.Play(true);
			currentshockBlinkingTime = 0;
		}
	}

	/// <summary>
	/// Ignored unless the shock has fired; returns to cooldown with a fresh timer.
	/// </summary>
	public void EndShock()
	{
		if (state == shockState.finish)
		{
			sprite.enabled = false;
			bossBehaviour.bossAnimator.SetTrigger("Reset");
			lastLaunch = 0;
			state = shockState.cooldown;
		}
	}

	/// <summary>
	/// onBossDepop's range check relies on boost, focus, preshock and shock staying consecutive.
	/// </summary>
	private enum shockState
	{
		cooldown,
		ready,
		preboost,
		boost,
		focus,
		preshock,
		shock,
		finish
	}
}
