/*
 * Pops a screen sprite out of a source point and shrinks it back into it. Pop grows the screen
 * from zero scale at the source toward full size at originPos. Depop shrinks it back toward the
 * source and hides it. Each first stops any animation in progress and accepts an optional
 * callback. Init runs in Start or in the first Pop or Depop, whichever comes first, and uses the
 * scene's EndLevel object as source when none is set.
 */
using System.Collections;
using UnityEngine;

public class ScreenPop : MonoBehaviour
{
    public delegate void Action();

    public SpriteRenderer screen;
    public Transform source;
    public float animPopSpeed;
    public Vector3 originPos;

    private bool init = false;

	void Start () 
    {
        Init();	
	}

    void Init()
    {
        if (!init)
        {
            originPos = transform.localPosition;
            if (source == null)
                source = (FindObjectOfType(typeof(EndLevel)) as EndLevel).transform;
            init = true;
        }
    }

    public void Pop(Action action=null)
    {
        StopAllCoroutines();
        // Init is repeated here because Pop may be called before Start has run.
        Init();
        screen.transform.position=originPos;
        StartCoroutine(DoPopAnim(action));
    }

    public void Depop(Action action = null)
    {
        StopAllCoroutines();
        Init();
        screen.transform.position = originPos;
        StartCoroutine(DoDepopAnim(action));
    }

    IEnumerator DoPopAnim(Action endDelegate)
    {
        screen.gameObject.SetActive(true);
        screen.transform.localScale = Vector3.zero;
        screen.transform.position = source.position;
        while (screen.transform.localScale.x < .99f)
        {
            // Scale closes a fixed fraction of its gap to 1 each frame, and that scale also serves
            // as the position blend, so the screen moves most once it is nearly full size.
            // Example: a fraction of 0.1 gives scales 0.1, 0.19, 0.271.
            float k = Mathf.Lerp(screen.transform.localScale.x, 1.0f, Time.fixedDeltaTime * animPopSpeed);
            screen.transform.localPosition = Vector3.Lerp(screen.transform.localPosition, originPos, k);
            screen.transform.localScale = new Vector3(k, k, 1.0f);
            yield return null;
        }
        // The callback fires at 0.99 scale; growth then goes on to 0.999999 and snaps to exactly
        // 1.
        if (endDelegate != null)
            endDelegate();
        while (screen.transform.localScale.x < .999999f)
        {
            float k = Mathf.Lerp(screen.transform.localScale.x, 1.0f, Time.fixedDeltaTime * animPopSpeed);
            screen.transform.localPosition = Vector3.Lerp(screen.transform.localPosition, originPos, k);
            screen.transform.localScale = new Vector3(k, k, 1.0f);
            yield return null; 
        }
        screen.transform.localScale=new Vector3(1.0f,1.0f,1.0f);
        screen.transform.localPosition = originPos;
        
    }

    IEnumerator DoDepopAnim(Action endDelegate)
    {
        screen.transform.localPosition = originPos;
        // Shrinks on fixed updates down to 0.01, then hides and resets the screen before calling
        // back.
        while (screen.transform.localScale.x > 0.01f)
        {
            screen.transform.position = Vector3.Lerp(screen.transform.position, source.position, Time.fixedDeltaTime * animPopSpeed);
            float k = Mathf.Lerp(screen.transform.localScale.x, 0.0f, Time.fixedDeltaTime * animPopSpeed);
            screen.transform.localScale = new Vector3(k, k, 1.0f);
            yield return new WaitForFixedUpdate();
        }
        screen.gameObject.SetActive(false);
        screen.transform.localScale = Vector3.zero;
        screen.transform.localPosition = originPos;
        if (endDelegate != null)
            endDelegate();

        yield return 0;
    }

}
