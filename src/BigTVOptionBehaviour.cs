/*
 * Eases the object toward targetPosition each frame by a fraction speed times deltaTime of the
 * gap, starting from where it was placed.
 */
using UnityEngine;

public class BigTVOptionBehaviour : MonoBehaviour
{
    public Vector3 targetPosition;
    public float speed;

    private Transform _transform;

    void Awake()
    {
        _transform = transform;
        targetPosition = _transform.position;
    }

	void Update () 
    {
        _transform.position=Vector3.Lerp(_transform.position, targetPosition, speed * Time.deltaTime);
	}
}
