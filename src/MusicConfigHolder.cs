using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Music configuration asset: one item per MechMusicManager.mechMusic, in the enum's order, and
/// the factor the item volumes are scaled by (4 / musicVolumeFactor).
/// </summary>
public class MusicConfigHolder : ScriptableObject
{
	[System.Serializable]
	public class MusicItem
	{
		// Only checked for presence: the music itself is loaded from Resources/Music/<name>.
		public AudioClip clip;
		public float volume = 1f;
	}

	public List<MusicItem> Items = new List<MusicItem>();
	public float musicVolumeFactor = 4f;
}
