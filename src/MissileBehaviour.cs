/*
 * Drives a homing missile that chases a MechController in the XY plane. Init must be called with
 * the target. It hooks the target's death and pause events, starts the idle sound and starts the
 * boost decay. Update turns the missile toward the target, moves it along its local right axis and
 * counts down lifeTime. When lifeTime runs out or a trigger is entered, Explosion starts the
 * blast, and the missile destroys itself 0.29 seconds later. OnDestroy removes the event hooks
 * again.
 */
using UnityEngine;
using System.Collections;

public class MissileBehaviour : MonoBehaviour
{
    public MechController target;
    public float rotationSpeed = 0.0f;
    public float speed = 0.0f;
    public float bonusSpeed = 6.0f;
    public float bonusSpeedDuration = 0.5f;
    public float bonusSpeedDeceleration = 0.5f;
    public float lifeTime = 3f;
    public Animator explosion;
    private float blowingTime = -1.0f;
 
    public SpriteRenderer missileSprite;
    [HideInInspector]
    public float phi;

    private Transform _transform;
    private Vector3 dirToTarget;
    private float lastDirAngle = 0.0f;
    private bool blowing = false;

    MechSoundsManager.Sound _idleSound;

    /// <summary>
    /// The sound is created on first access and cached in _idleSound.
    /// </summary>
    MechSoundsManager.Sound idleSound
    {
        get {
            if (_idleSound == null)
                _idleSound = MechSoundsManager.Instance.AddSoundAt(MechSoundsManager.mechSounds.boss2_missile_idle, transform, true);
            return _idleSound;
        }
    }

    public void Init(MechController _target)
    {
        _transform = base.transform;

        target = _target;
        target.OnDeathEvent += OnMechDeath;
        target.OnPause += OnPauseEvent;
        target.OnUnpause += OnUnpauseEvent;

        idleSound.Play(false);

        StartCoroutine(stopBonusSpeed());
    }

    /// <summary>
    /// Holds the full boost for bonusSpeedDuration, then lowers it linearly to zero over
    /// bonusSpeedDeceleration seconds. For example, with a boost of 6 and a deceleration of 0.5,
    /// the boost is 3 after 0.25 seconds. The collider is enabled only after this, so hits cannot
    /// happen during the boost.
    /// </summary>
    private IEnumerator stopBonusSpeed()
    {
        yield return new WaitForSeconds(bonusSpeedDuration);
        float currenttime = 0f;
        float originMoveSpeed = bonusSpeed;
        while (currenttime < bonusSpeedDeceleration)
        {
            bonusSpeed = Mathf.Lerp(originMoveSpeed, 0f, currenttime / bonusSpeedDeceleration);
            yield return null;
            currenttime += Time.deltaTime;
        }
        bonusSpeed = 0f;
        GetComponent<Collider>().enabled = true;
    }

    private void Start ()
    {
        _transform = transform;
    }

    /// <summary>
    /// Pausing is handled in Update by reading target.pause. These handlers do nothing.
    /// </summary>
    private void OnPauseEvent()
    {
    }

    private void OnUnpauseEvent()
    {
    }

    public void OnDestroy()
    {
        target.OnDeathEvent -= OnMechDeath;
        target.OnPause -= OnPauseEvent;
        target.OnUnpause -= OnUnpauseEvent;
    }

    public void OnMechDeath()
    {
        Destroy(gameObject);
    }
	
	private void Update ()
    {
        // While the target is paused, movement, lifetime and the post-blast timer all freeze.
        if (target == null || target.pause)
            return;

        if (blowing)
        {
            if (blowingTime + 0.29f < Time.time)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            if (lifeTime < 0f)
            {
                if (!blowing)
                    Explosion();
            }
            else
            {
                dirToTarget = (target.transform.position - _transform.position).normalized;
                
                // getAngle returns degrees in (0,360], so phi lies in (-360,360). The two ranges
                // pick the rotation sign from the wrapped difference. For example, -right at 10°
                // and the target at 350° gives -340, so the missile turns positively.
                phi = getAngle(-_transform.right) - getAngle(dirToTarget);
                if ((phi > 0f && phi < 180f) || (phi < -180f && phi > -360f))
                    _transform.Rotate(_transform.forward, rotationSpeed * Time.deltaTime);
                else
                    _transform.Rotate(_transform.forward, -rotationSpeed * Time.deltaTime);

                // The missile advances along local right at speed plus the current boost. z is
                // forced to 0 to keep it in the plane.
                Vector3 position = _transform.position + _transform.right * (Time.deltaTime * (speed + bonusSpeed));

                lifeTime -= Time.deltaTime;

                position.z = 0f;

                _transform.position = position;

                // Flipping Y scale when the missile points leftward keeps the sprite upright.
                float zAngle = _transform.localEulerAngles.z;
                if (zAngle > 90f && zAngle < 270f)
                    _transform.localScale = new Vector3(1f, -1f, 1f);
                else
                    _transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
	}

    /// <summary>
    /// Expects a unit vector in the XY plane and picks the formula by quadrant. The angle is
    /// measured counterclockwise from +X. For example, (0,-1) gives 180+90=270, and (1,0) gives
    /// 360.
    /// </summary>
    private float getAngle(Vector3 a)
    {
        if (a.x > 0)
        {
            if (a.y > 0)
            {              
                return Mathf.Rad2Deg * Mathf.Acos(a.x);
            }
            else
            {
                return 360 - Mathf.Rad2Deg * Mathf.Asin(-a.y);
            }
        }
        else
        {
            if (a.y > 0)
            {
                return 180 - Mathf.Rad2Deg * Mathf.Acos(-a.x);
            }
            else
            {
                return 180 + Mathf.Rad2Deg * Mathf.Asin(-a.y);
            }
        }
    }

    void Explosion()
    {
        // Every explosion, whether from timeout or contact, increments ach_DODGECOUNT. Setting
        // lifeTime to -1 keeps the timeout branch from firing again.
        MechSoundsManager.Instance.AddSoundAt(MechSoundsManager.mechSounds.boss2_missile_explosion, transform.position, false).Play(false);
        explosion.SetTrigger("Explosion");
        blowing = true;
        ++SavesLoader.data.ach_DODGECOUNT;
        blowingTime = Time.time;
        lifeTime = -1f;
    }

    /// <summary>
    /// Any trigger contact explodes the missile once; the blowing flag guards repeats.
    /// </summary>
    void OnTriggerEnter(Collider collider)
    {
        if (!blowing)
            Explosion();
    }
}
