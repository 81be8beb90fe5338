using UnityEngine;

/// <summary>
/// The level camera: eases toward the mech each frame, horizontally at HmoveSpeed and vertically
/// at VmoveSpeed (0 holds the camera on that axis). Its own z is kept.
/// </summary>
public class MechCameraBehaviour : MechMonoBehaviour
{
    public float HmoveSpeed = 5f;
    public float VmoveSpeed = 5f;

    void LateUpdate()
    {
        Vector3 pos = transform.position;
        Vector3 target = mechController.transform.position;
        pos.x = Mathf.Lerp(pos.x, target.x, HmoveSpeed * Time.deltaTime);
        pos.y = Mathf.Lerp(pos.y, target.y, VmoveSpeed * Time.deltaTime);
        transform.position = pos;
    }
}
