/*
 * On start, parses the sound field as a MechSoundsManager.mechSounds name and plays it at this
 * transform; empty skips.
 */
using UnityEngine;
using System;

public class AmbiantSound : MonoBehaviour 
{
    public string sound = String.Empty;

	// Use this for initialization
	void Start () 
    {
        if (sound != String.Empty)
        {
            MechSoundsManager.Instance.AddSoundAt((MechSoundsManager.mechSounds)Enum.Parse(typeof(MechSoundsManager.mechSounds), sound), this.transform, true).Play();
        }
	}
	
}
