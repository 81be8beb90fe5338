using UnityEngine;

/// <summary>
/// Shows or hides every renderer of this object and its children at once.
/// </summary>
public class RendererGroup : MonoBehaviour
{
    public void Hide(bool hide)
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
            r.enabled = !hide;
    }
}
