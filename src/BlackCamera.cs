/*
 * Keeps this object alive across scene loads instead of being destroyed.
 */
using UnityEngine;

public class BlackCamera : MonoBehaviour {

	void Start () {
		DontDestroyOnLoad(gameObject);
	}
}
