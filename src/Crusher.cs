/*
 * Cycles a crusher that waits, descends to finalCrushDistance, waits, then rises back to its
 * starting height. Each step moves the sprite and sizes the solid collider through UpdateCrusher.
 * A mech inside the effect trigger is killed when the crusher nears the bottom, and a camera shake
 * can be started if the player mech is near.
 */
using UnityEngine;
using System.Collections;

public class Crusher : MechMonoBehaviour 
{
    public float crushDelay = 1.0f;
    public float reloadDelay = 1.0f;
    public float CrushFreq = 2.0f;
    public float CrushSpeed = 2.0f;
    public float BackSpeed = 2.0f;

    public BoxCollider realCollider;
    public BoxCollider effectCollider;
    public SpriteRenderer[] crusherBarSprites;

    public Transform crusherSprite;
    private MechController currentMech;
    [SerializeField]
    private float finalCrushDistance;
    private Vector3 originalSpritePos;

    public float StartEffectDelay;

    public bool enableShake;
    public float shakeMaxDistance = 8;
    public ShakeEffect.shakeOptions shakeOptions;

    protected void Awake()
    {
        // The rest height is taken once, so each StartEffect restarts the crusher from the same
        // place.
        originalSpritePos = crusherSprite.localPosition;
    }

    public void Start()
    {
        StartEffect();
    }

    public void StartEffect()
    {
        StopAllCoroutines();
        // The bottom edge of the effect collider minus 0.1; a center y of -2 and a size y of 2
        // give -3.1.
        finalCrushDistance = effectCollider.center.y - effectCollider.size.y * 0.5f - 0.1f;
        // The solid collider starts with zero height until the coroutine grows it.
        realCollider.size = new Vector3(realCollider.size.x,0 ,realCollider.size.z);
        realCollider.center = new Vector3(0, 0,0);
        crusherSprite.localPosition = originalSpritePos;
        StartCoroutine(behaviour());
    }

    public void StopEffect()
    {
        
    }

    IEnumerator behaviour()
    {
        yield return new WaitForSeconds(StartEffectDelay);
        float originalY = originalSpritePos.y - 0;
        float currentDistance = originalY; // Original height
        
        //Par défaut on a un capteur qui modifie la collider à la taille 0
        
        while (enabled)
        {
            yield return new WaitForSeconds(crushDelay);
            //Mouvement Descendant le crusher
            while (currentDistance > finalCrushDistance)
            {

                currentDistance -= CrushSpeed * Time.deltaTime;
                // Within one effect-collider height of the bottom, a mech standing in the trigger
                // is killed and then pinned 1.2 below the crush point.
                if (currentDistance <= finalCrushDistance + effectCollider.size.y)
                {
                    if (currentMech != null)
                    {
                        currentMech.Kill();
                        UpdateCrusher(currentDistance);
                        yield return null;
                        currentDistance -= CrushSpeed * Time.deltaTime;
                        currentMech.transform.position = new Vector3(currentMech.transform.position.x, transform.position.y + (finalCrushDistance-1.2f), currentMech.transform.position.z);
                        currentMech = null;
                    }
                }
                UpdateCrusher(currentDistance);
                yield return null;
            }
            if (enableShake)
            {
                // The distance is measured to the player mech from MechMonoBehaviour, not to the
                // mech that was crushed.
                float distance = (crusherSprite.transform.position - mechController.transform.position).magnitude;
                if (distance < shakeMaxDistance)
                {
                    ShakeEffect.shakeOptions option = new ShakeEffect.shakeOptions(shakeOptions);
                    option.intensity *= (distance / shakeMaxDistance);
                    ShakeEffect.StartShake(shakeOptions);
                }
            }
            // Snaps to the exact bottom, since the loop can overshoot by one frame's step.
            currentDistance = finalCrushDistance; // Height once crushed
            UpdateCrusher(currentDistance);
            yield return new WaitForSeconds(reloadDelay);
            // Mouvement ascendant le crusher
            while (currentDistance < originalY)
            {
                // Rises at BackSpeed until it passes the start height, overshooting by at most one
                // frame's step.
                currentDistance += BackSpeed * Time.deltaTime;
                UpdateCrusher(currentDistance);
                yield return null;
            }
        }
    }

    private void UpdateCrusher(float distance)
    {
        crusherSprite.localPosition = new Vector3(crusherSprite.localPosition.x, distance, crusherSprite.localPosition.z);
        realCollider.size = new Vector3(realCollider.size.x, distance, realCollider.size.z);
        // The center sits at half the height, so the collider's base stays at the local origin; a
        // distance of 4 gives size 4 and center 2.
        realCollider.center = new Vector3(0, distance * 0.5f, 0);
        for (int i = 0; i < crusherBarSprites.Length; ++i )
        {
            // One bar is shown for every two units of height; a distance of 5 shows bars 0 to 2.
            crusherBarSprites[i].enabled = i < distance * 0.5f;
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        MechController mechController = collider.GetComponent<MechController>();
        if (mechController != null)
        {
            // Only the latest mech to enter is tracked.
            currentMech = mechController;
        }
    }
    
    void OnTriggerExit(Collider collider)
    {
        MechController mechController = collider.GetComponent<MechController>();
        // Clears the tracked mech only when that same mech leaves.
        if (mechController == currentMech)
        {
            currentMech = null;
        }
    }
}
