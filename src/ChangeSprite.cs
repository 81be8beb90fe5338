using UnityEngine;

/// <summary>
/// Shows one sprite of a set on its renderer: SetSprite(i) shows sprites[i].
/// </summary>
public class ChangeSprite : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Sprite[] sprites;

    void Awake()
    {
        if (spriteRenderer == null)
            spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void SetSprite(int index)
    {
        spriteRenderer.sprite = sprites[index];
    }
}
