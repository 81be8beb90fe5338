using UnityEngine;

/// <summary>
/// Tells which of the usual screen shapes the screen is closest to.
/// </summary>
public class ScreenAspectMng
{
    public enum Aspect { SEIZE_NEUF, SEIZE_DIX, TROIS_DEUX, QUATRE_TROIS }

    // Width over height of each Aspect, in the same order.
    private static readonly float[] ratios = { 16f / 9f, 16f / 10f, 3f / 2f, 4f / 3f };

    private static ScreenAspectMng _instance = null;
    public static ScreenAspectMng Instance
    {
        get
        {
            if (_instance == null)
                _instance = new ScreenAspectMng();
            return _instance;
        }
    }

    public Aspect GetScreenAspect()
    {
        // Portrait screens count by their long side over the short one.
        float ratio = (float)Mathf.Max(Screen.width, Screen.height) / Mathf.Min(Screen.width, Screen.height);
        int nearest = 0;
        for (int i = 1; i < ratios.Length; i++)
        {
            if (Mathf.Abs(ratios[i] - ratio) < Mathf.Abs(ratios[nearest] - ratio))
                nearest = i;
        }
        return (Aspect)nearest;
    }
}
