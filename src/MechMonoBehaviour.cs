using UnityEngine;

/// <summary>
/// Base of the level scripts: gives them the scene's mech and boss. Both are looked up on first
/// use (several subclasses have their own Awake, and some are read in OnEnable), and again after
/// a scene load destroyed the old ones.
/// </summary>
public class MechMonoBehaviour : MonoBehaviour
{
    private MechController _mechController = null;
    public MechController mechController
    {
        get
        {
            if (_mechController == null)
                _mechController = FindObjectOfType(typeof(MechController)) as MechController;
            return _mechController;
        }
    }

    private BossBehaviour _bossBehaviour = null;
    public BossBehaviour bossBehaviour
    {
        get
        {
            if (_bossBehaviour == null)
                _bossBehaviour = FindObjectOfType(typeof(BossBehaviour)) as BossBehaviour;
            return _bossBehaviour;
        }
    }
}
