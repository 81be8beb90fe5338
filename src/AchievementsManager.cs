using UnityEngine;

/// <summary>
/// Persistent singleton that signs in to the platform's game service at start and reports the
/// game's achievements through it.
/// Achievement numbers (the services map them to their ids): 0-7 outfits by skin index, 8-10
/// jumps, 11-12 lianas, 13-14 cannons, 15 slides, 16-19 circuits, 20-21 dodges, 22-23 play time,
/// 24-26 deaths, 27-29 deaths in a row (MechController), 30-32 mini TVs, 33-34 big TVs, 35-36 all
/// levels, 37-43 given by level scripts (EndLevelUnlockAch.achID).
/// </summary>
public class AchievementsManager : MonoBehaviour
{
    static AchievementsManager _instance = null;
    public static AchievementsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(AchievementsManager)) as AchievementsManager;
                if (_instance == null)
                    _instance = new GameObject("AchievementsManager").AddComponent<AchievementsManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The id field of each achievement number, the same name in AchievementGPID and
    /// AchievementGameCenter.
    /// </summary>
    public static readonly string[] achievementFields =
    {
        "achievement_mecha", "achievement_mecha_girl", "achievement_catwomech", "achievement_datemechbayo",
        "achievement_ironmech", "achievement_wazowski", "achievement_solidmech", "achievement_mecha_love",
        "achievement_frog", "achievement_locust", "achievement_kangaroo", "achievement_monkey",
        "achievement_tarzan", "achievement_boom", "achievement_human_cannonball", "achievement_firefighter",
        "achievement_pickachu_", "achievement_56k", "achievement_adsl", "achievement_optical_fiber",
        "achievement_ninja", "achievement_the_sixth_sense", "achievement_tireless", "achievement_addict",
        "achievement_victim", "achievement_suicidal", "achievement_psychopath", "achievement_tenacious",
        "achievement_resistant", "achievement_masochist", "achievement_rescue_worker",
        "achievement_collector", "achievement_greed", "achievement_hero", "achievement_superhero",
        "achievement_conquerant", "achievement_you_are_a_star", "achievement_immortal",
        "achievement_tic_tac", "achievement_daredevil", "achievement_nosy", "achievement_acrobat",
        "achievement_rookie_rider", "achievement_rider"
    };

    public PLATFORM platform;
    public ServiceConnectAbstract service;

    // The thresholds are plain choices: nothing in the game states them.
    static readonly int[] jumpSteps = { 50, 500, 2000 };
    static readonly int[] lianaSteps = { 10, 100 };
    static readonly int[] cannonSteps = { 10, 100 };
    static readonly int[] slideSteps = { 20 };
    static readonly int[] circuitSteps = { 1, 10, 50, 200 };
    static readonly int[] dodgeSteps = { 10, 100 };
    static readonly int[] playTimeSteps = { 3600, 18000 };
    static readonly int[] deathSteps = { 1, 100, 500 };
    static readonly int[] miniTVSteps = { 1, 100, 500 };
    static readonly int[] bigTVSteps = { 1, 20 };

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);

        platform = Application.platform == RuntimePlatform.IPhonePlayer ? PLATFORM.IOS : PLATFORM.ANDROID;
        if (platform == PLATFORM.IOS)
            service = gameObject.AddComponent<ServiceConnectGameCenter>();
        else
            service = gameObject.AddComponent<ServiceConnectGooglePlay>();
        service.Login((bool success) => Debug.Log("Game service login: " + success));
    }

    public void UnLockAchievement(int id, double progress)
    {
        service.UnlockAchievement(id, progress);
    }

    public void OutfitAchievement(int outfit)
    {
        UnLockAchievement(outfit, 100);
    }

    /// <summary>
    /// Unlocks firstId + i for every steps[i] that count has reached.
    /// </summary>
    void CheckSteps(double count, int[] steps, int firstId)
    {
        for (int i = 0; i < steps.Length; i++)
        {
            if (count >= steps[i])
                UnLockAchievement(firstId + i, 100);
        }
    }

    public void CheckJumpCountAch() { CheckSteps(SavesLoader.data.ach_JUMPCOUNT, jumpSteps, 8); }
    public void CheckLianaCountAch() { CheckSteps(SavesLoader.data.ach_LIANECOUNT, lianaSteps, 11); }
    public void CheckCanonCountAch() { CheckSteps(SavesLoader.data.ach_CANNONCOUNT, cannonSteps, 13); }
    public void CheckSlideCountAch() { CheckSteps(SavesLoader.data.ach_SLIDECOUNT, slideSteps, 15); }
    public void CheckCircuitCountAch() { CheckSteps(SavesLoader.data.ach_CIRCUITCOUNT, circuitSteps, 16); }
    public void CheckDodgeCountAch() { CheckSteps(SavesLoader.data.ach_DODGECOUNT, dodgeSteps, 20); }
    // Play time is in seconds.
    public void CheckPlayTimeAch() { CheckSteps(SavesLoader.data.ach_PLAYTIME, playTimeSteps, 22); }
    public void CheckDeathCountAch() { CheckSteps(SavesLoader.data.ach_DEATHCOUNT, deathSteps, 24); }
    public void CheckMiniTVAch() { CheckSteps(SavesLoader.data.ach_MINITVCOUNT, miniTVSteps, 30); }
    public void CheckBigTVAch() { CheckSteps(SavesLoader.data.ach_BIGTVCOUNT, bigTVSteps, 33); }

    /// <summary>
    /// 35 once every level is unlocked (the last one reached), 36 once every level has all its
    /// stars.
    /// </summary>
    public void CheckAllLevelClear()
    {
        bool allUnlocked = true;
        bool allStars = true;
        foreach (SavesLoader.WorldRecord world in SavesLoader.data.worldArray)
        {
            foreach (SavesLoader.LevelRecord level in world.levelArray)
            {
                allUnlocked &= level.unlocked;
                allStars &= level.GetStarCount() == level.miniTVunlocked.Length;
            }
        }
        if (allUnlocked)
            UnLockAchievement(35, 100);
        if (allStars)
            UnLockAchievement(36, 100);
    }
}
