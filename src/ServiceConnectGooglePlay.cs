using System;
using UnityEngine;

/// <summary>
/// Google Play game service: reports through Social with the AchievementGPID ids.
/// </summary>
public class ServiceConnectGooglePlay : ServiceConnectAbstract
{
    public override void Logout()
    {
        // Social has no sign-out; the session ends with the app.
    }

    public override void UnlockAchievement(int ach_ID, double progress)
    {
        // A number with no id maps to an empty string and is not reported.
        string id = GetPlatformID(ach_ID);
        if (id != string.Empty)
        {
            Social.ReportProgress(id, progress, (bool success) => { });
        }
    }

    public override void ReportScore(long score, string board, Action<bool> callback)
    {
        Social.ReportScore(score, board, callback);
    }

    protected override void FillAchievementDictionary()
    {
        for (int i = 0; i < AchievementsManager.achievementFields.Length; i++)
        {
            achievements[i] = (string)typeof(AchievementGPID).GetField(AchievementsManager.achievementFields[i]).GetValue(null);
        }
    }
}
