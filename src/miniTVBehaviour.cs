using UnityEngine;

/// <summary>
/// A TV to free: the mech touching its trigger frees it. A following TV then trails the object
/// addMiniTV returns (the mech's sprite or the TV freed before it), the others hide. The TV-grab
/// power pulls the TVs still to free toward the mech. A death puts every TV back in place.
/// </summary>
public class miniTVBehaviour : MechMonoBehaviour
{
    public CustomAnimBehaviour anim;
    public MiniTVCollect collectEffect;
    public bool follow = false;
    public bool ghostMode = false;
    public int miniTVLevelIndex = 0;
    public int points = 1;

    public float followDistance = 1.5f;
    public float aimantDistance = 10f;
    public float aimantSpeed = 15f;

    private bool freed = false;
    private bool aimantMode = false;
    private GameObject followObject;
    private Vector3 startPosition;

    void Start()
    {
        startPosition = transform.position;
    }

    void OnEnable()
    {
        if (mechController != null)
        {
            mechController.OnDeathEvent += OnMechDeath;
            mechController.OnAimantModeOn += OnAimantModeOn;
            mechController.OnAimantModeOff += OnAimantModeOff;
        }
    }

    void OnDisable()
    {
        if (mechController != null)
        {
            mechController.OnDeathEvent -= OnMechDeath;
            mechController.OnAimantModeOn -= OnAimantModeOn;
            mechController.OnAimantModeOff -= OnAimantModeOff;
        }
    }

    void OnAimantModeOn()
    {
        aimantMode = true;
    }

    void OnAimantModeOff()
    {
        aimantMode = false;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (!freed && !mechController.dead && collider.GetComponent<MechController>() != null)
            Free();
    }

    void Free()
    {
        freed = true;
        followObject = mechController.addMiniTV(this);
        collectEffect.enabled = true;
        GetComponent<Collider>().enabled = false;
        if (followObject == null)
            anim.spriteR.enabled = false;
    }

    void OnMechDeath()
    {
        freed = false;
        followObject = null;
        transform.position = startPosition;
        anim.indexAnim = 0;
        anim.spriteR.enabled = true;
        GetComponent<Collider>().enabled = true;
    }

    void Update()
    {
        if (mechController.pause)
            return;

        if (followObject != null)
        {
            // Kept at followDistance behind what it trails, so the TVs hang in a chain.
            Vector3 offset = transform.position - followObject.transform.position;
            if (offset.magnitude > followDistance)
                transform.position = followObject.transform.position + offset.normalized * followDistance;
        }
        else if (!freed && aimantMode && Vector3.Distance(transform.position, mechController.transform.position) < aimantDistance)
        {
            transform.position = Vector3.MoveTowards(transform.position, mechController.transform.position, aimantSpeed * Time.deltaTime);
        }
    }
}
