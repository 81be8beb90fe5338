/*
 * Passes Respawn on to the assigned MechController, skipping the call when none is set, and clears
 * spriteRenderer's sprite on request.
 */
using UnityEngine;

public class RespawnMech : MonoBehaviour
{
    public MechController mechController;
    public SpriteRenderer spriteRenderer;

    public void Respawn()
    {
        if (mechController != null)
        {
            mechController.Respawn();
        }
    }

    public void noSprite()
    {
        spriteRenderer.sprite = null;
    }
}
