/*
 * Shows a tutorial speech bubble while a mech stands in this trigger. The first MechController to
 * enter starts a pop animation with the first help sprite, and leaving shrinks the bubble back
 * toward bubbleSource. While the mech stays and helpToShow holds more than one entry, Update moves
 * to the next help every changeHelpSpeed seconds with a short bounce. Each animation first stops
 * all running coroutines, so only one drives the bubble transform at a time.
 */
using UnityEngine;
using System.Collections;

public class TutorialShow : MechMonoBehaviour
{
    public enum tutoType { Aimant,
    Barre,
    BossW1_01,
    BossW1_02,
    BossW2_01,
    BossW2_02,
    BossW3_01,
    BossW3_02,
    Brouilleur_01,
    Brouilleur_02,
    Bumper_01,
    Bumper_02,
    Canon_01,
    Canon_02,
    Circuit,
    Deplacement_01,
    Deplacement_02,
    DoubleSaut_01,
    DoubleSaut_02,
    Electricite_01,
    Electricite_02,
    Electricite_ALT_01,
    Electricite_ALT_02,
    Electricite_ALT_03,
    EnemyW1,
    EnemyW2,
    EnemyW3,
    Feu_01,
    Feu_02,
    Glue,
    Lianes,
    Crusher_01,
    Crusher_02,
    Pince_01,
    Pince_02,
    FallingPlatform_01,
    FallingPlatform_02,
    Saut_01,
    Saut_02,
    Shooter_01,
    Shooter_02,
    Slide_01,
    Slide_02,
    Treadmill,
    TriggerBossW1_01,
    TriggerBossW1_02,
    TriggerBossW2_01,
    TriggerBossW2_02,
    TriggerBossW3_01,
    TriggerBossW3_02,
    WallJump_01,
    WallJump_02 };

    /// <summary>
    /// Chosen at display time: the joystick variant is used while any joystick name is reported,
    /// this one otherwise, though only this one's transform is animated.
    /// </summary>
    public ChangeSprite bubbleSprite;
    public ChangeSprite bubbleSpriteJoystick;
    public float animPopupDuration = 1f;
    public float animChangeExtendVal = 1.2f;
    public float animChangeDuration = 0.2f;
    /// <summary>
    /// Cycled in order and wrapped around; a single entry never changes once shown.
    /// </summary>
    public tutoType[] helpToShow = new tutoType[1];
    public float changeHelpSpeed = 1f;
    public int currentDisplayedHelp;
    public SpriteRenderer effectSprite;
    public SpriteRenderer lineWhite;
    public Transform bubbleSource;

    /// <summary>
    /// Time of the last pop or change, measured against Time.time to pace the cycling.
    /// </summary>
    float lastChangeTime = 0f;
    MechController currentMech;
    MechSoundsManager.Sound _openSound;
    MechSoundsManager.Sound _closeSound;
    MechSoundsManager.Sound _changeSound;


    /// <summary>
    /// Created on first use at this transform and then reused, as are closeSound and changeSound.
    /// </summary>
    MechSoundsManager.Sound openSound
    {
        get
        {
            if (_openSound == null)
            {
                _openSound = MechSoundsManager.Instance.AddSoundAt(MechSoundsManager.mechSounds.tuto_open, transform);
            }
            return _openSound;
        }
    }

    MechSoundsManager.Sound closeSound
    {
        get
        {
            if (_closeSound == null)
            {
                _closeSound = MechSoundsManager.Instance.AddSoundAt(MechSoundsManager.mechSounds.tuto_close, transform);
            }
            return _closeSound;
        }
    }

    MechSoundsManager.Sound changeSound
    {
        get
        {
            if (_changeSound == null)
            {
                _changeSound = MechSoundsManager.Instance.AddSoundAt(MechSoundsManager.mechSounds.tuto_change, transform);
            }
            return _changeSound;
        }
    }

    void Update()
    {
        // Cycling pauses while the mechController pause flag is set and stops once the mech has
        // left.
        if (helpToShow.Length > 1 && currentMech != null && !mechController.pause)
        {
            if (lastChangeTime + changeHelpSpeed < Time.time)
            {
                currentDisplayedHelp += 1;
                changeSound.Play();

                // Wraps the index; with three helps it runs 0, 1, 2, 0.
                currentDisplayedHelp = currentDisplayedHelp % helpToShow.Length;
                SetBubbleSprite(helpToShow[currentDisplayedHelp]);
                // Cancels a pop animation still running, so the bounce starts from wherever the
                // bubble stands.
                StopAllCoroutines();
                StartCoroutine(DoBubbleChangeAnim());
                lastChangeTime = Time.time;
            }
        }
    }

    /// <summary>
    /// Only the first mech is tracked, and other colliders entering meanwhile are ignored.
    /// </summary>
    void OnTriggerEnter(Collider collider)
    {
        if (currentMech == null)
        {
            currentMech = collider.GetComponent<MechController>();
            if (currentMech != null)
            {
                openSound.Play();
                lastChangeTime = Time.time;
                currentDisplayedHelp = 0;
                SetBubbleSprite(helpToShow[currentDisplayedHelp]);
                StopAllCoroutines();
                StartCoroutine(DoBubblePopAnim());
            }
        }
    }

    /// <summary>
    /// Only the tracked mech closes the bubble, and clearing currentMech lets the next mech open it
    /// again.
    /// </summary>
    void OnTriggerExit(Collider collider)
    {
        if (currentMech != null && currentMech == collider.GetComponent<MechController>())
        {
            closeSound.Play();
            StopAllCoroutines();
            StartCoroutine(DoBubbleDepopAnim());
            currentMech = null;
        }
    }

    /// <summary>
    /// Sends the tutoType ordinal as the sprite index, so reordering the enum changes which index
    /// each entry sends.
    /// </summary>
    void SetBubbleSprite(tutoType type)
    {
        if (Input.GetJoystickNames().Length > 0)
        {
            bubbleSpriteJoystick.SetSprite((int)type);
        }
        else
        {
            bubbleSprite.SetSprite((int)type);
        }


    }

    /// <summary>
    /// Each fixed step blends from the current value rather than the start, with a fraction that
    /// grows, so the bubble moves fast at first and settles; the final lines snap it to rest.
    /// </summary>
    IEnumerator DoBubblePopAnim()
    {
        bubbleSprite.spriteRenderer.enabled = true;
        effectSprite.enabled = true;
        lineWhite.enabled = true;
        float time = 0f;
        bubbleSprite.transform.localScale = Vector3.zero;
        bubbleSprite.transform.localPosition = bubbleSource.localPosition;
        while (time < animPopupDuration)
        {
            bubbleSprite.transform.localPosition = Vector3.Lerp(bubbleSprite.transform.localPosition, Vector3.zero, time / animPopupDuration);
            bubbleSprite.transform.localScale = new Vector3(Mathf.Lerp(bubbleSprite.transform.localScale.x, 1f, time / animPopupDuration), Mathf.Lerp(bubbleSprite.transform.localScale.y, 1f, time / animPopupDuration), bubbleSprite.transform.localScale.z);
            yield return new WaitForFixedUpdate();
            time += Time.fixedDeltaTime;
        }
        bubbleSprite.transform.localScale = new Vector3(1f, 1f, 1f);
        bubbleSprite.transform.localPosition = Vector3.zero;
        yield return 0;
    }

    /// <summary>
    /// The effect and line sprites vanish at once, while the bubble itself shrinks toward
    /// bubbleSource before being hidden.
    /// </summary>
    IEnumerator DoBubbleDepopAnim()
    {
        effectSprite.enabled = false;
        lineWhite.enabled = false;
        float time = 0f;
        bubbleSprite.transform.localPosition = Vector3.zero;
        while (time < animPopupDuration)
        {
            bubbleSprite.transform.localPosition = Vector3.Lerp(bubbleSprite.transform.localPosition, bubbleSource.localPosition, time / animPopupDuration);
            bubbleSprite.transform.localScale = new Vector3(Mathf.Lerp(bubbleSprite.transform.localScale.x, 0f, time / animPopupDuration), Mathf.Lerp(bubbleSprite.transform.localScale.y, 0f, time / animPopupDuration), bubbleSprite.transform.localScale.z);
            yield return new WaitForFixedUpdate();
            time += Time.fixedDeltaTime;
        }
        bubbleSprite.spriteRenderer.enabled = false;
        bubbleSprite.transform.localScale = Vector3.zero;
        bubbleSprite.transform.localPosition = Vector3.zero;
        yield return 0;
    }

    IEnumerator DoBubbleChangeAnim()
    {
        Vector3 positionBase = bubbleSprite.transform.localPosition;
        // Evaluates to bubbleSource times (1 - animChangeExtendVal); with 1.2 and a source at
        // (0,-1,0) this is (0,0.2,0), just past rest on the far side from the source.
        Vector3 positionMax = (-bubbleSource.transform.localPosition) * animChangeExtendVal + bubbleSource.transform.localPosition;
        float time = 0f;
        float halfDuration = animChangeDuration / 2f;
        while (time < animChangeDuration)
        {
            if (time < halfDuration)
            {
                bubbleSprite.transform.localPosition = Vector3.Lerp(bubbleSprite.transform.localPosition, positionMax, time / halfDuration);
                // The scale fraction divides by animPopupDuration while position uses
                // halfDuration, so with the defaults scale moves only part way toward
                // animChangeExtendVal before the final snap to 1.
                bubbleSprite.transform.localScale = new Vector3(Mathf.Lerp(bubbleSprite.transform.localScale.x, animChangeExtendVal, time / animPopupDuration), Mathf.Lerp(bubbleSprite.transform.localScale.y, animChangeExtendVal, time / animPopupDuration), bubbleSprite.transform.localScale.z);
            }
            else
            {
                bubbleSprite.transform.localPosition = Vector3.Lerp(bubbleSprite.transform.localPosition, positionBase, (time - halfDuration) / halfDuration);
                bubbleSprite.transform.localScale = new Vector3(Mathf.Lerp(bubbleSprite.transform.localScale.x, 1f, time / animPopupDuration), Mathf.Lerp(bubbleSprite.transform.localScale.y, 1f, time / animPopupDuration), bubbleSprite.transform.localScale.z);
            }
            yield return new WaitForFixedUpdate();
            time += Time.fixedDeltaTime;
        }
        bubbleSprite.transform.localScale = new Vector3(1f, 1f, 1f);
        // Ends at the position sampled when the bounce began, not at zero.
        bubbleSprite.transform.localPosition = positionBase;
        yield return 0;
    }
}
