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
        // Index = the game's achievement number (see AchievementsManager).
        string[] ids =
        {
            AchievementGPID.achievement_mecha, AchievementGPID.achievement_mecha_girl, AchievementGPID.achievement_catwomech,
            AchievementGPID.achievement_datemechbayo, AchievementGPID.achievement_ironmech, AchievementGPID.achievement_wazowski,
            AchievementGPID.achievement_solidmech, AchievementGPID.achievement_mecha_love,
            AchievementGPID.achievement_frog, AchievementGPID.achievement_locust, AchievementGPID.achievement_kangaroo,
            AchievementGPID.achievement_monkey, AchievementGPID.achievement_tarzan,
            AchievementGPID.achievement_boom, AchievementGPID.achievement_human_cannonball,
            AchievementGPID.achievement_firefighter,
            AchievementGPID.achievement_pickachu_, AchievementGPID.achievement_56k, AchievementGPID.achievement_adsl,
            AchievementGPID.achievement_optical_fiber,
            AchievementGPID.achievement_ninja, AchievementGPID.achievement_the_sixth_sense,
            AchievementGPID.achievement_tireless, AchievementGPID.achievement_addict,
            AchievementGPID.achievement_victim, AchievementGPID.achievement_suicidal, AchievementGPID.achievement_psychopath,
            AchievementGPID.achievement_tenacious, AchievementGPID.achievement_resistant, AchievementGPID.achievement_masochist,
            AchievementGPID.achievement_rescue_worker, AchievementGPID.achievement_collector, AchievementGPID.achievement_greed,
            AchievementGPID.achievement_hero, AchievementGPID.achievement_superhero,
            AchievementGPID.achievement_conquerant, AchievementGPID.achievement_you_are_a_star,
            AchievementGPID.achievement_immortal, AchievementGPID.achievement_tic_tac, AchievementGPID.achievement_daredevil,
            AchievementGPID.achievement_nosy, AchievementGPID.achievement_acrobat, AchievementGPID.achievement_rookie_rider,
            AchievementGPID.achievement_rider
        };
        for (int i = 0; i < ids.Length; i++)
        {
            achievements[i] = ids[i];
        }
    }
}
