/*
 * Plays a timed intro while sceneToLoad loads in the background with activation held. The impact
 * sound plays at 1.3 s and the board pops at 1.5 s, with a screen shake when the pop finishes. A
 * fade starts at 3.0 s, and its completion activates the scene and fades back out.
 */
using UnityEngine;
using System.Collections;

public class WelcomeWorld : MonoBehaviour {

	public SpritePop boardPop;
	private AsyncOperation asyncOp;
	public string sceneToLoad ="level_01_01_build";
	public ShakeEffect.shakeOptions shakeOptions;

	private MechSoundsManager.Sound _impactSound;
	private MechSoundsManager.Sound impactSound
	{
		get
		{
			// The sound is added once, on first use.
			if(_impactSound == null)
			{
				_impactSound = MechSoundsManager.Instance.AddSound(MechSoundsManager.mechSounds.welcome_world_impact, false);
			}
			return _impactSound;
		}
	}

	// Use this for initialization
	private IEnumerator Start () {
		asyncOp = Application.LoadLevelAsync(sceneToLoad);
		asyncOp.allowSceneActivation = false;
		yield return new WaitForSeconds(1.3f);
		impactSound.Play(true);
		yield return new WaitForSeconds(0.2f);
		boardPop.Pop(delegate() {
			ShakeEffect.StartShake(shakeOptions);
		});
		yield return new WaitForSeconds(1.5f);
		FadeInOutEffect.FadeIn(delegate() {
			asyncOp.allowSceneActivation = true;
			FadeInOutEffect.FadeOut(null, false);
			} ,true);
	}	
}
