using UnityEngine;

/// <summary>
/// Pause screen. MechController enables it on pause (screen slides in, background shown, pauseFX
/// played) and disables it on resume. While enabled, a tap released on the resume button or on
/// the pause button slides the screen back and resumes the level.
/// </summary>
public class PauseMenu : MechMonoBehaviour
{
    public ExtandBar screen;
    public ParticleSystem pauseFX;
    public Renderer[] backgroundSprites;
    public GameObject resumeButton;

    void OnEnable()
    {
        InputManager.ClickDownEvent += OnClickDown;
    }

    void OnDisable()
    {
        InputManager.ClickDownEvent -= OnClickDown;
    }

    public void HideBackgroundSprites(bool hide)
    {
        for (int i = 0; i < backgroundSprites.Length; i++)
            backgroundSprites[i].enabled = !hide;
    }

    void OnClickDown(GameObject go, InputManager.imTouch touch)
    {
        // A new touch means the one that paused has been released, so it cannot resume at once.
        mechController.pauseReleased = true;
        new InputManager.imButtonClickUp(touch, OnClickUp, 0.5f);
    }

    void OnClickUp(GameObject go)
    {
        if (mechController.pauseReleased && (go == resumeButton || go == mechController.pauseButton))
        {
            screen.DoBackExtand();
            mechController.pause = false;
        }
    }
}
