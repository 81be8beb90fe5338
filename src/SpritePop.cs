/*
 * Plays an arrival for one sprite: it starts at the source position at five times unit scale, then
 * slides and shrinks in a straight line to its resting position and scale. Awake records that rest
 * state and hides the sprite, which stays visible after a pop.
 */
using System.Collections;
using UnityEngine;

public class SpritePop : MonoBehaviour
{
    public float animPopSpeed =10f;
    public GameObject sprite;
    public Transform source;

    public delegate void Action();

    private Vector3 originPos;
    private Vector3 baseScale;

	void Awake () 
    {
        originPos = sprite.transform.localPosition;
        baseScale = sprite.transform.localScale;
        sprite.gameObject.SetActive(false);
	}
   
    public void Pop(Action action = null)
    {
        StopAllCoroutines();
        sprite.transform.localPosition = originPos;
        StartCoroutine(DoPopAnim(action));
    }

    IEnumerator DoPopAnim(Action endDelegate)
    {

        float percent = 1.0f;

        Vector3 distance = source.position- originPos;
        Vector3 scaleDistance = new Vector3(5.0f, 5.0f, 5.0f) - baseScale;



        sprite.gameObject.SetActive(true);
        
        while (percent>0.0f)
        {
            // percent falls linearly to 0 at animPopSpeed per second, so the default of 10 takes
            // 0.1 s; position and scale blend by percent from their start values.
            percent = Mathf.MoveTowards(percent, 0.0f, Time.deltaTime * animPopSpeed);
            sprite.transform.localPosition = originPos + distance*percent;
            sprite.transform.localScale = baseScale+scaleDistance*percent;
            

            yield return null; 
        }

        // The callback runs before the final reset to the exact rest position and scale.
        if (endDelegate != null)
            endDelegate();
        sprite.transform.localScale = baseScale;
        sprite.transform.localPosition = originPos;
        yield return 0;
    }

}
