/*
 * Flies a clone of tvSprite from source to a given point, then runs a callback and destroys the
 * clone. The clone starts with a random heading within spread degrees of the target direction and
 * faces left or right through the sign of its x scale. On each fixed step it turns at most
 * rotationSpeed degrees toward the target and moves forward along its own right axis. The flight
 * ends once the clone is within one unit of the target.
 */
using System.Collections;
using UnityEngine;
public class MiniTVGenerator : MonoBehaviour
{
    public Transform source;
    public GameObject tvSprite;
    public float moveSpeed;
    public float rotationSpeed=0.01f;
    public int spread = 25;
    public delegate void Action();

    public void SendTV(Vector3 pos, Action action)
    {
        StartCoroutine(SendTVAt(Instantiate(tvSprite, source.position, Quaternion.identity), pos, moveSpeed, action));
    }

    private IEnumerator SendTVAt(GameObject go, Vector3 pos, float speed, Action actionEnd)
    {
        Vector3 dir = pos - go.transform.position;
        Vector3 baseScale = go.transform.localScale;               
    
        Vector3 euler = go.transform.position;
        // Vector2.Angle is unsigned (0 to 180), so the sign of dir.y is put on it: angleTarget
        // lies between -180 and 180 degrees, positive for a point above.
        float angleTarget = Mathf.Sign(dir.y) * Vector2.Angle(new Vector2(1,0), dir);
        // The clone takes the target's z, so distances after this are measured in the plane only.
        euler.z = pos.z;
        go.transform.position = euler;

        euler = go.transform.localEulerAngles;
        float lastAngle = Random.Range(angleTarget - spread, angleTarget + spread);
        euler.z =lastAngle;
        go.transform.localEulerAngles=euler;


        // Flips the sprite horizontally for targets on the left, keeping the prefab's x size.
        if (dir.x > 0)
        {
            go.transform.localScale = new Vector3(baseScale.x, go.transform.localScale.y, transform.localScale.z);
        }
        else
        {
            go.transform.localScale = new Vector3(-baseScale.x, go.transform.localScale.y, transform.localScale.z);
        }
        while (dir.magnitude > 1.0f)
        {
            dir = pos - go.transform.position;
            angleTarget = Mathf.Sign(dir.y) * Vector2.Angle(new Vector2(1, 0), dir);
            euler = go.transform.localEulerAngles;
            // It turns the short way, also across 180 degrees (a point to the left).
            lastAngle = Mathf.MoveTowards(lastAngle, lastAngle + Mathf.DeltaAngle(lastAngle, angleTarget), rotationSpeed);
            euler.z = lastAngle;
            go.transform.localEulerAngles = euler;
            go.transform.position += go.transform.right * (speed * Time.fixedDeltaTime);
            yield return new WaitForFixedUpdate();
        }
        if (actionEnd != null)
            actionEnd();
        Destroy(go);
    }
}
