/*
 * Logs a level start event when the scene begins and a level finish event when the mech controller
 * raises OnEndLevel. Both go through the GoogleAnalyticsV3 component found on the object named
 * GAv3. Without that object nothing is logged or hooked.
 */
using UnityEngine;

[RequireComponent(typeof(MechController))]
public class GoogleAnalyticsMech : MonoBehaviour
{
	private GoogleAnalyticsV3 googleAnalytics;
	private MechController mechC;

	private void Awake()
	{
		mechC = GetComponent<MechController>();
	}

	private void Start()
	{
		GameObject go = GameObject.Find("GAv3");

		if (go!= null)
		{
			googleAnalytics = go.GetComponent<GoogleAnalyticsV3>();
		}

		if (null != googleAnalytics)
		{
			mechC.OnEndLevel+=OnEndLevel;   
			OnStartLevel();
		}
	}

	private void OnStartLevel()
	{
		googleAnalytics.LogEvent(new EventHitBuilder()
		                         .SetEventCategory("Level")
		                         .SetEventAction("Start")
		                         .SetEventLabel("Start level " + Application.loadedLevelName)
		                         .SetEventValue(GetLevelNumber(Application.loadedLevelName))); //custom event  
	}

	private long GetLevelNumber(string levelName)
	{
		// The event value is the scene name with hyphens removed, so "1-05" gives 105; long.Parse
		// throws if anything but digits remains.
		return long.Parse(levelName.Replace("-", string.Empty));
	}
	
	private void OnEndLevel()
	{
		// Unhooks itself so the finish event is logged once.
		mechC.OnEndLevel-=OnEndLevel;
		googleAnalytics.LogEvent(new EventHitBuilder()
		                         .SetEventCategory("Level")
		                         .SetEventAction("Finish")
		                         .SetEventLabel("Finish level " + Application.loadedLevelName)
		                         .SetEventValue(GetLevelNumber(Application.loadedLevelName))); //custom event 
	}
}
