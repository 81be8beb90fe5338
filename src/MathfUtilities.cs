/*
 * Static comparison and snapping helpers; the rounding methods change only x and y and keep z as
 * passed.
 */
using UnityEngine;

public static class MathfUtilities
{
    public static bool Approximately(float a, float b, float range)
	{
		// Bounds are strict: a 1, b 1.5 and range 0.5 give false.
		return ((a + range > b) && (a - range < b));
	}
	
	/// <summary>
	/// Snaps x and y to the nearest half. 2.3 rounds to 2 with remainder 0.3, which is past 0.25,
	/// giving 2.5. 2.7 rounds to 3 with remainder -0.3, also giving 2.5. 2.2 gives 2.
	/// </summary>
	public static Vector3 GetHalfRoundedPosition(Vector3 new_pos)
	{
        Vector3	t = new Vector3 (Mathf.RoundToInt (new_pos.x), Mathf.RoundToInt (new_pos.y));
		Vector3	p = new Vector3 (new_pos.x - t.x, new_pos.y - t.y);

		new_pos.x = t.x + (p.x > 0.0f ? (p.x > 0.25f ? 0.5f : 0.0f) : (p.x < -0.25f ? -0.5f : 0.0f));
		new_pos.y = t.y + (p.y > 0.0f ? (p.y > 0.25f ? 0.5f : 0.0f) : (p.y < -0.25f ? -0.5f : 0.0f));
		return (new_pos);
	}
	
	public static Vector3 GetRoundedPosition(Vector3 new_pos)
	{
		new_pos.x = Mathf.RoundToInt (new_pos.x);
		new_pos.y = Mathf.RoundToInt (new_pos.y);
		return (new_pos);
	}
}
