/*
 * Counts AddTV calls in a HUD: each call raises the count, shows it as text and fires the newTV
 * trigger; ResetCounter sets the count back to 0.
 */
using UnityEngine;

public class TvCounterHUD : MechMonoBehaviour
{
    public Animator tvSprite;
    public TextMesh textSprite;

    public int total=0;

    public float addTvEffectDuration;
    public AnimationCurve addTvEffectCurve;
    
    private int count;

	void Start()
    {
        // Puts the counter text on the Menu 2 sorting layer.
        textSprite.GetComponent<Renderer>().sortingLayerName = "Menu 2";
    }

    public void AddTV(miniTVBehaviour tv)
    {
        count++;
        textSprite.text = string.Empty+count;
        tvSprite.SetTrigger("newTV");
    }

    public void ResetCounter()
    {
        count=0;
        textSprite.text = string.Empty + count;
    }
}
