/*
 * Lets the hero mech grab a bar it touches and slide down it under reduced gravity until it jumps
 * off, dies or leaves the trigger. Entering the trigger attaches the mech in BeginBar, which
 * parents it to the bar, zeroes global Physics.gravity and installs UpdateBarControls as the
 * mech's special input handler; FixedUpdate then applies its own scaled gravity each step. EndBar
 * undoes all of this and must run while currentMech is still set, so every caller clears
 * currentMech only afterwards.
 */
using UnityEngine;

public class FireFighterBar : MonoBehaviour {
    public GameObject sourceSpritePrefab;
    public GameObject barSpritePrefab;
    public SpriteRenderer sourceTopSprite;
    public SpriteRenderer sourceBotSprite;
    public SpriteRenderer barSprite;

    public float size = 1f;
    public float lenght = 3f;
    public float grabDistanceToBar = 0.5f;

    public float friction = 0.5f;
    public float maxFallSpeed = 10f;

    /// <summary>
    /// The mech currently on the bar, or null; only one at a time.
    /// </summary>
    MechController currentMech;

    void OnMechDeath()
    {
        if (currentMech != null)
        {
            EndBar();
            currentMech = null;
        }
    }

    void FixedUpdate()
    {
        if (currentMech != null && !currentMech.pause && !currentMech.isGrounded())
        {
            // Physics.gravity is zero while attached, so this is the only pull; friction 0.5 gives
            // half of MechController.gravity.
            currentMech.GetComponent<Rigidbody>().AddForce(MechController.gravity * friction);
            // Horizontal and depth speeds are zeroed; rising speed is scaled by jumpDrag each
            // step, and falling speed is clamped to at most fallMaxSpeed.
            currentMech.GetComponent<Rigidbody>().velocity = new Vector3(0f, currentMech.GetComponent<Rigidbody>().velocity.y > 0 ? currentMech.GetComponent<Rigidbody>().velocity.y * currentMech.jumpController.jumpDrag : 
                                                                                                                       Mathf.Clamp(currentMech.GetComponent<Rigidbody>().velocity.y, -currentMech.moveController.fallMaxSpeed, 0) , 0f);
        }
    }

    void UpdateBarControls()
    {
        if (currentMech != null)
        {
            // Landing hands input back to the default controls but keeps the mech attached until
            // it leaves the trigger.
            if (currentMech.isGrounded())
            {
                currentMech.ForceUpdateDefaultControls();
            }
            else
            {

                float hAxis = currentMech.hAxis;
                float vAxis = currentMech.vAxis;

                // Pressing a direction moves the mech to the opposite side of the bar and turns
                // its facing; pressing left, for example, sets isRight and places it at
                // -grabDistanceToBar.
                if (hAxis < 0)
                {
                    currentMech.moveController.isRight = true;
                    currentMech.transform.localPosition = new Vector3(-grabDistanceToBar, currentMech.transform.localPosition.y, 0f);
                }
                else if (hAxis > 0)
                {
                    currentMech.moveController.isRight = false;
                    currentMech.transform.localPosition = new Vector3(grabDistanceToBar, currentMech.transform.localPosition.y, 0f);
                }
                if (vAxis > 0)
                {
                    // Wall-jumps using the current facing as the wall side, releases the bar, then
                    // sets hAxis to match that facing.
                    currentMech.jumpController.wallIsRight = currentMech.moveController.isRight;
                    currentMech.jumpController.WallJump();
                    EndBar();
                    currentMech.hAxis = currentMech.moveController.isRight ? 1 : -1;
                    currentMech.UpdateSprite();
                    currentMech = null;
                    return;
                }
                else if (vAxis < 0)
                {
                    // Holding down adds fallMaxSpeed * fallControlAcceleration of downward speed
                    // on each call.
                    currentMech.GetComponent<Rigidbody>().velocity = new Vector3(currentMech.GetComponent<Rigidbody>().velocity.x ,currentMech.GetComponent<Rigidbody>().velocity.y - currentMech.moveController.fallMaxSpeed * currentMech.moveController.fallControlAcceleration, 0f);
                }
                currentMech.moveController.mechState = MoveController.State.bar;
                currentMech.UpdateSprite();
            }
        }
    }

    void BeginBar()
    {
        // A mech already driven by some other special input handler is not grabbed.
        if (currentMech.specialInputControls != null && currentMech.specialInputControls != currentMech.UpdateControlsNoInput)
        {
            currentMech = null;
            return;
        }
        currentMech.transform.parent = transform;
        if (!currentMech.isGrounded())
        {
            currentMech.GetComponent<Rigidbody>().velocity = new Vector3(0f, currentMech.GetComponent<Rigidbody>().velocity.y, 0f);
        }
        // Global gravity is zeroed so FixedUpdate alone controls the fall; EndBar restores it.
        Physics.gravity = Vector3.zero;
        SavesLoader.data.ach_SLIDECOUNT++;
        currentMech.mechAnimator.SetBool("OnBar", true);
        currentMech.hAxis = 0f;
        currentMech.transform.rotation = transform.rotation;
        currentMech.specialInputControls = UpdateBarControls;
        currentMech.OnPreDeathEvent += OnMechDeath;
        // Starts on the side opposite its facing: facing right places it at -grabDistanceToBar.
        currentMech.transform.localPosition = new Vector3(currentMech.moveController.isRight ? -grabDistanceToBar : grabDistanceToBar, currentMech.transform.localPosition.y, 0f);
    }

    void EndBar()
    {
        currentMech.transform.rotation = Quaternion.identity;
        currentMech.transform.parent = null;
        currentMech.specialInputControls = null;
        currentMech.OnPreDeathEvent -= OnMechDeath;
        currentMech.mechAnimator.SetBool("OnBar", false);
        Physics.gravity = MechController.gravity;
    }

    void OnTriggerEnter(Collider collider)
    {
        if ((collider.transform.tag == "Hero"))
        {
            MechController mech = collider.GetComponent<MechController>();
            if (mech != null)
            {
                currentMech = mech;
                BeginBar();
            }
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if ((collider.transform.tag == "Hero"))
        {
            MechController mech = collider.GetComponent<MechController>();
            // A different hero leaving does not release the attached one.
            if (mech == currentMech)
            {
                EndBar();
                currentMech = null;
            }
        }
    }
}
