using UnityEngine;

/// <summary>
/// Freezes the mech's animator while the game or a tutorial is paused. ignorePause keeps it
/// playing, as for the win animation.
/// </summary>
public class PauseAnimOnMechPause : MechMonoBehaviour
{
    public bool ignorePause = false;

    private Animator anim;

    void Start()
    {
        anim = GetComponentInChildren<Animator>();
        mechController.OnPause += OnMechPause;
        mechController.OnUnpause += OnMechUnpause;
    }

    void OnDestroy()
    {
        if (mechController != null)
        {
            mechController.OnPause -= OnMechPause;
            mechController.OnUnpause -= OnMechUnpause;
        }
    }

    void OnMechPause()
    {
        if (!ignorePause)
            anim.speed = 0f;
    }

    void OnMechUnpause()
    {
        // Both pauses raise OnUnpause: the animator waits until neither is left.
        if (!mechController.pause && !mechController.tutoPause)
            anim.speed = 1f;
    }
}
