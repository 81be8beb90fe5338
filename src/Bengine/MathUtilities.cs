using UnityEngine;

namespace Bengine
{
	public static class MathUtilities
	{
		/// <summary>
		/// Turns point around pivot in the x/y plane by angle degrees (counter-clockwise, as a
		/// transform's z angle), z untouched: (1, 0) around zero by 90 gives (0, 1).
		/// </summary>
		public static Vector3 RotateAround2D(Vector3 point, Vector3 pivot, float angle)
		{
			float rad = angle * Mathf.Deg2Rad;
			float cos = Mathf.Cos(rad);
			float sin = Mathf.Sin(rad);
			Vector3 d = point - pivot;
			return new Vector3(pivot.x + d.x * cos - d.y * sin, pivot.y + d.x * sin + d.y * cos, point.z);
		}

		/// <summary>
		/// True when the world point lies in the main camera's view, widened on each side by margin
		/// (in viewport units): a negative margin asks for the point to be that far inside.
		/// </summary>
		public static bool isInFoV(Vector3 point, float margin)
		{
			Vector3 p = Camera.main.WorldToViewportPoint(point);
			return (p.x > -margin && p.x < 1 + margin && p.y > -margin && p.y < 1 + margin);
		}

		/// <summary>
		/// Same snap as MathfUtilities.GetHalfRoundedPosition.
		/// </summary>
		public static Vector3 GetHalfRoundedPosition(Vector3 new_pos)
		{
			return MathfUtilities.GetHalfRoundedPosition(new_pos);
		}
	}
}
