/*
 * Shows one of two inspector-assigned sprites on this object's SpriteRenderer, chosen by a
 * boolean.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ChangeIconServiceScript : MonoBehaviour
{
    public Sprite iconOn;
    public Sprite iconOff;

    SpriteRenderer spriteRenderer;

    void Start ()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Uses the renderer cached in Start, so call only after Start has run.
    /// </summary>
    public void SetIcon(bool value)
    {
        if (value)
            spriteRenderer.sprite = iconOn;
        else
            spriteRenderer.sprite = iconOff;
    }
}
