/*
 * A saved asset that holds one AnimationCurve, so a curve can be shared between objects.
 */
using UnityEngine;

public class AnimationCurveCustomAsset :  ScriptableObject
{
	[SerializeField]
	public AnimationCurve curve;
}
