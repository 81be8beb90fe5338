/*
 * WinBeginAnim eases the mech's local position toward its parent's origin, and WinEndAnim ends the
 * level through the controller.
 */
using UnityEngine;
using System.Collections;

public class WinMech : MechMonoBehaviour 
{
    public Animator mechAnimator;
    public float animSpeed = 5.0f;

    // Use this for initialization
	void Start () 
    {
	    if( mechAnimator == null )
        {
            mechAnimator = GetComponent<Animator>();
        }
	}

    public void WinBeginAnim()
    {
        StartCoroutine(MoveToWinPos());
    }

    public void WinEndAnim()
    {
        mechController.EndLevel();
    }

    IEnumerator MoveToWinPos()
    {
        while (mechController.transform.localPosition != Vector3.zero)
        {   
            // Each frame covers Time.deltaTime * animSpeed of the remaining distance, e.g. 0.016 *
            // 5 = 8%; Vector3's approximate equality ends the loop.
            mechController.transform.localPosition = Vector3.Lerp(mechController.transform.localPosition, Vector3.zero, Time.deltaTime * animSpeed);
            yield return null;
        }
    }
}
