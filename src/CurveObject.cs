/*
 * A ScriptableObject asset holding an AnimationCurve that Evaluate samples, plus a mask vector
 * this class never reads.
 */
using UnityEngine;

public class CurveObject : ScriptableObject
{
    [SerializeField] public Vector3 mask;
    [SerializeField] public AnimationCurve curve;

    public float Evaluate(float time) 
	{
		return (this.curve.Evaluate(time));
	}
}
