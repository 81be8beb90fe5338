/*
 * Runs scene transitions behind a fade, through one static instance at a time. Each static entry
 * point returns false while a transition object still exists. Otherwise it clones the
 * LoadingScreen resource prefab, stores the target scene (a name, or an index with the name empty)
 * and an optional callback, and starts a coroutine. That coroutine keeps the object alive across
 * the load and drives FadeInOutEffect. It holds scene activation until the load is nearly done,
 * then destroys the object, which frees the slot for the next request.
 */
using System;
using System.Collections;
using UnityEngine;

public class LoadingScript : MonoBehaviour {
    private static LoadingScript _instance = null;

    private static void InitializeInstance()
    {        
        if (_instance == null)
        {
            // The clone must carry a LoadingScript; otherwise _instance stays null and the
            // caller's next line throws.
            GameObject LoadingObject = Instantiate(Resources.Load<GameObject>("LoadingScreen"));
            _instance = LoadingObject.GetComponent<LoadingScript>();
            LoadingObject.transform.position = new Vector3(0f, 0f, 20f);        
        }
    }
    /// <summary>
    /// Loads by name: nextSceneId -1 tells the coroutine to use nextScene. Returns true only when
    /// this call started the transition.
    /// </summary>
    public static bool TransitionLoading(string scene)
    {
        if (_instance == null)
        {
            InitializeInstance();
            _instance.nextSceneId = -1;
            _instance.nextScene = scene;
            _instance.betweenAction = null;
            _instance.StartCoroutine(_instance.TransitionLoading());
            return true;
        }
        return false;
    }
    /// <summary>
    /// Loads by index; the name is cleared so TransitionSimpleFade's checks fall through to the
    /// index.
    /// </summary>
    public static bool TransitionLoading(int scene)
    {
        if (_instance == null)
        {
            InitializeInstance();
            _instance.nextSceneId = scene;
            _instance.nextScene = string.Empty;
            _instance.betweenAction = null;
            _instance.StartCoroutine(_instance.TransitionLoading());
            return true;
        }
        return false;
    }
    /// <summary>
    /// betweenAction runs once the screen is faded in and before the new scene activates. With an
    /// empty name and no index, it runs between a plain fade in and fade out.
    /// </summary>
    public static bool TransitionSimpleFade(string scene,Action betweenAction=null)
    {
        if (_instance == null)
        {
            InitializeInstance();
            _instance.nextSceneId = -1;
            _instance.nextScene = scene;
            _instance.betweenAction = betweenAction;
            _instance.StartCoroutine(_instance.TransitionSimpleFade());
            return true;
        }
        return false;
    }
    public static bool TransitionSimpleFade(int sceneId, Action betweenAction = null)
    {
        if (_instance == null)
        {
            InitializeInstance();
            _instance.nextSceneId = sceneId;
            _instance.nextScene = string.Empty;
            _instance.betweenAction = betweenAction;
            _instance.StartCoroutine(_instance.TransitionSimpleFade());
            return true;
        }
        return false;
    }
    public string nextScene;
    public Action betweenAction;
    /// <summary>
    /// -1 means no index. An empty name with a negative index makes TransitionSimpleFade fade
    /// without loading anything.
    /// </summary>
    public int nextSceneId=-1;
    public GameObject loadingScreenSprites;

    private IEnumerator TransitionLoading()
    {
        // Without this, loading the new scene would destroy the object and stop the coroutine
        // midway.
        DontDestroyOnLoad(gameObject);
        FadeInOutEffect.FadeIn();
        yield return new WaitForSeconds(FadeInOutEffect.Instance.fadeInDuration);
        loadingScreenSprites.SetActive(true);
        AsyncOperation loadingScene;
        if (nextSceneId == -1)
        {
            loadingScene = Application.LoadLevelAsync(nextScene);
        }
        else
        {
            loadingScene = Application.LoadLevelAsync(nextSceneId);
        }
        // While activation is held back, Unity's reported progress stops at 0.9, so the loop waits
        // for just under that instead of 1.
        loadingScene.allowSceneActivation = false;
        while (loadingScene.progress < 0.89f)
        {
            yield return null;
        }
        // A second fade-length wait keeps the loading sprites up for at least that long, even for
        // a fast load.
        yield return new WaitForSeconds(FadeInOutEffect.Instance.fadeInDuration);
        loadingScreenSprites.SetActive(false);
        loadingScene.allowSceneActivation = true;        
        // Yielding the operation resumes once the new scene is active, so the fade out reveals the
        // new scene.
        yield return loadingScene;
        FadeInOutEffect.FadeOut();
        yield return new WaitForSeconds(FadeInOutEffect.Instance.fadeOutDuration);
        // Once destroyed, the object makes _instance compare equal to null, which lets the next
        // Transition call through.
        Destroy(this.gameObject);
    }

    private IEnumerator TransitionSimpleFade()
    {
        DontDestroyOnLoad(gameObject);
        // A name takes precedence over an index.
        if (nextScene != string.Empty)
        {
            AsyncOperation loadingScene = Application.LoadLevelAsync(nextScene);
            loadingScene.allowSceneActivation = false;
            // The fade runs while the scene loads in the background, so the two overlap.
            FadeInOutEffect.FadeIn();
            while (loadingScene.progress < 0.89f)
            {
                yield return null;
            }
            yield return new WaitForSeconds(FadeInOutEffect.Instance.fadeInDuration);
            if (betweenAction != null)
                betweenAction();
            loadingScene.allowSceneActivation = true;
            yield return loadingScene;
            FadeInOutEffect.FadeOut();
            yield return new WaitForSeconds(FadeInOutEffect.Instance.fadeOutDuration);
        }
        else if (nextSceneId >= 0)
        {
            AsyncOperation loadingScene = Application.LoadLevelAsync(nextSceneId);
            loadingScene.allowSceneActivation = false;
            FadeInOutEffect.FadeIn();
            while (loadingScene.progress < 0.89f)
            {
                yield return null;
            }
            yield return new WaitForSeconds(FadeInOutEffect.Instance.fadeInDuration);
            if (betweenAction != null)
                betweenAction();
            loadingScene.allowSceneActivation = true;
            yield return loadingScene;
            FadeInOutEffect.FadeOut();
            yield return new WaitForSeconds(FadeInOutEffect.Instance.fadeOutDuration);
        }
        else
        {
            // Nothing is loaded; only the covered moment is used, for example by pubScreenMenu to
            // release a scene it loaded itself.
            FadeInOutEffect.FadeIn();
            yield return new WaitForSeconds(FadeInOutEffect.Instance.fadeInDuration);
            if (betweenAction!=null)
                betweenAction();
            FadeInOutEffect.FadeOut();
            yield return new WaitForSeconds(FadeInOutEffect.Instance.fadeOutDuration);
        }
        Destroy(this.gameObject);
    }

}
