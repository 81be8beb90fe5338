using UnityEngine;

/// <summary>
/// Frame-by-frame sprite animation: indexAnim picks one of anims, whose frames play in a loop at
/// its frame rate. Sprite animations stand still while SpriteAnimationManager pauses them.
/// </summary>
public class CustomAnimBehaviour : MonoBehaviour
{
    [System.Serializable]
    public class SpriteAnim
    {
        public Sprite[] frames;
        public float frameRate = 12f;
    }

    public SpriteRenderer spriteR;
    public SpriteAnim[] anims = new SpriteAnim[0];
    public int indexAnim = 0;

    private int lastIndexAnim = -1;
    private float time;

    void Update()
    {
        if (SpriteAnimationManager.Instance.pause)
            return;

        // A new animation starts from its first frame.
        if (indexAnim != lastIndexAnim)
        {
            lastIndexAnim = indexAnim;
            time = 0f;
        }
        else
            time += Time.deltaTime;

        if (indexAnim < anims.Length && anims[indexAnim].frames.Length > 0)
        {
            SpriteAnim anim = anims[indexAnim];
            spriteR.sprite = anim.frames[(int)(time * anim.frameRate) % anim.frames.Length];
        }
    }
}
