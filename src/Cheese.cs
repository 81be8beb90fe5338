/*
 * Saves a screenshot on each V key press as levelName_N.png, with N counting up from zero, at
 * scale times screen resolution.
 */
using UnityEngine;

public class Cheese : MonoBehaviour 
{
    public int compteur;
	public string levelName;
	public int scale = 2;

	void Awake () 
	{
		// Overrides any inspector value, so numbering restarts at zero each run.
		compteur = 0;
	}

	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.V))
		{
			Application.CaptureScreenshot(levelName + "_" + compteur + ".png", scale);
			compteur++;
		}
	}
}
