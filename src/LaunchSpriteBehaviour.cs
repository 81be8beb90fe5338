/*
 * Forwards ShotReady to the linked BossCapaLaser, which then fires.
 */
using UnityEngine;

public class LaunchSpriteBehaviour : MonoBehaviour {

    public BossCapaLaser laser;

    public void ShotReady()
    {
        laser.ShotReady();
    }
}
