/*
 * Splash screen that preloads nextScene and moves on to it. Loading starts at once with activation
 * held back. The first time in a run, it plays the mech logo and waits 4.5 s. Then, or on any
 * click, it calls a plain LoadingScript fade whose callback releases activation. LoadingScript
 * turns down a second request while one is running.
 */
using System.Collections;
using UnityEngine;
public class pubScreenMenu : MonoBehaviour
{
    public MechAnimTorsalixLogo mech;

    public static bool showed=false;

    private AsyncOperation asyncOp;
    public string nextScene="IntroMovieScene";
    private IEnumerator Start()
    {        
        asyncOp = Application.LoadLevelAsync(nextScene);
        InputManager.ClickDownEvent += OnClickDown;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        asyncOp.allowSceneActivation = false;
        if (!showed)
        {
            mech.StartAnimMechLogo(6f);
            FadeInOutEffect.FadeOut(null, true);
            showed = true;
            yield return new WaitForSeconds(4.5f);
        }
        LoadingScript.TransitionSimpleFade(string.Empty, () => { asyncOp.allowSceneActivation = true; });
        
    }

    void OnDestroy()
    {
        InputManager.ClickDownEvent -= OnClickDown;
    }

    private void OnClickDown(GameObject go, InputManager.imTouch t)
    {
        OnClick();
    }
    public void OnClick()
    {
        LoadingScript.TransitionSimpleFade(string.Empty, () => { asyncOp.allowSceneActivation = true; });
    }
}
