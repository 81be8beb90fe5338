/*
 * At Start, selects the mech's animator controller from outfits using the saved outfit index.
 */
using UnityEngine;

public class SetOufit : MonoBehaviour 
{
    public RuntimeAnimatorController[] outfits;

    public Animator mechAnimator;

    void Start()
    {        
        mechAnimator.runtimeAnimatorController = outfits[ SavesLoader.data.outfit ];
    }


}
