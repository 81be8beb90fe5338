using System;
using UnityEngine;

/// <summary>
/// Game Center service (iOS only): reports achievements through GameCenterReport with the
/// AchievementGameCenter ids.
/// </summary>
public class ServiceConnectGameCenter : ServiceConnectAbstract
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
            GameCenterReport._ReportAchievement(id, (float)progress);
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
            AchievementGameCenter.achievement_mecha, AchievementGameCenter.achievement_mecha_girl, AchievementGameCenter.achievement_catwomech,
            AchievementGameCenter.achievement_datemechbayo, AchievementGameCenter.achievement_ironmech, AchievementGameCenter.achievement_wazowski,
            AchievementGameCenter.achievement_solidmech, AchievementGameCenter.achievement_mecha_love,
            AchievementGameCenter.achievement_frog, AchievementGameCenter.achievement_locust, AchievementGameCenter.achievement_kangaroo,
            AchievementGameCenter.achievement_monkey, AchievementGameCenter.achievement_tarzan,
            AchievementGameCenter.achievement_boom, AchievementGameCenter.achievement_human_cannonball,
            AchievementGameCenter.achievement_firefighter,
            AchievementGameCenter.achievement_pickachu_, AchievementGameCenter.achievement_56k, AchievementGameCenter.achievement_adsl,
            AchievementGameCenter.achievement_optical_fiber,
            AchievementGameCenter.achievement_ninja, AchievementGameCenter.achievement_the_sixth_sense,
            AchievementGameCenter.achievement_tireless, AchievementGameCenter.achievement_addict,
            AchievementGameCenter.achievement_victim, AchievementGameCenter.achievement_suicidal, AchievementGameCenter.achievement_psychopath,
            AchievementGameCenter.achievement_tenacious, AchievementGameCenter.achievement_resistant, AchievementGameCenter.achievement_masochist,
            AchievementGameCenter.achievement_rescue_worker, AchievementGameCenter.achievement_collector, AchievementGameCenter.achievement_greed,
            AchievementGameCenter.achievement_hero, AchievementGameCenter.achievement_superhero,
            AchievementGameCenter.achievement_conquerant, AchievementGameCenter.achievement_you_are_a_star,
            AchievementGameCenter.achievement_immortal, AchievementGameCenter.achievement_tic_tac, AchievementGameCenter.achievement_daredevil,
            AchievementGameCenter.achievement_nosy, AchievementGameCenter.achievement_acrobat, AchievementGameCenter.achievement_rookie_rider,
            AchievementGameCenter.achievement_rider
        };
        for (int i = 0; i < ids.Length; i++)
        {
            achievements[i] = ids[i];
        }
    }
}
