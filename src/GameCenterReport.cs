using System;
using System.Runtime.InteropServices;

/// <summary>
/// Game center report.
/// </summary>
public static class GameCenterReport
{
	/// <summary>
	/// Reports the achievement.
	/// </summary>
	/// <param name="achievementID">Achievement ID.</param>
	/// <param name="progress">Progress.</param>
	[DllImport ("__Internal")]
	public static extern void _ReportAchievement (string achievementID, float progress);
}
