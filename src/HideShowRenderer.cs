/*
 * Turns the Renderer on this GameObject off or on, looking it up on each call.
 */
using UnityEngine;

public class HideShowRenderer : MonoBehaviour 
{
	public void HideRenderer()
	{
        this.GetComponent<Renderer>().enabled = false;
	}

    public void ShowRenderer()
    {
        this.GetComponent<Renderer>().enabled = true;
    }
}
