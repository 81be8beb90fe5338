/*
 * Holds string constants that name achievements for two services, a platform enum, and the
 * connection contract a service implementation fulfils: log in with a completion callback, report
 * progress on an achievement, and show the achievement list. The two constant classes carry the
 * same member names with the same values, so a caller can switch between them by class name alone.
 * Constants are compiled into the code that uses them, so changing a value needs callers in other
 * assemblies rebuilt.
 */
using System;

/// <summary>
/// Targets for the build; ANDROID has underlying value 0 and IOS 1, so reordering the members
/// changes any integer stored for them.
/// </summary>
public enum PLATFORM
{
    ANDROID,
    IOS
}

/// <summary>
/// Achievement identifiers keyed by readable field names; each field is a compile-time string, so
/// it can also be used in switch cases and attribute arguments.
/// </summary>
public static class AchievementGameCenter
{
    /// <summary>
    /// Each value here matches the same-named field of AchievementGPID; editing one class does not
    /// update the other.
    /// </summary>
    public const string achievement_mecha_girl = "ACHIEVEMENT_ID_MECHA_GIRL";
    public const string achievement_mecha = "ACHIEVEMENT_ID_MECHA";
    public const string achievement_victim = "ACHIEVEMENT_ID_VICTIM";
    public const string achievement_tic_tac = "ACHIEVEMENT_ID_TIC_TAC";
    public const string achievement_tarzan = "ACHIEVEMENT_ID_TARZAN";
    public const string achievement_monkey = "ACHIEVEMENT_ID_MONKEY";
    public const string achievement_human_cannonball = "ACHIEVEMENT_ID_HUMAN_CANNONBALL";
    public const string achievement_hero = "ACHIEVEMENT_ID_HERO";
    public const string achievement_pickachu_ = "ACHIEVEMENT_ID_PICKACHU";
    public const string achievement_acrobat = "ACHIEVEMENT_ID_ACROBAT";
    public const string achievement_locust = "ACHIEVEMENT_ID_LOCUST";
    public const string achievement_frog = "ACHIEVEMENT_ID_FROG";

    public const string achievement_suicidal = "ACHIEVEMENT_ID_SUICIDAL";
    public const string achievement_tenacious = "ACHIEVEMENT_ID_TENACIOUS";
    public const string achievement_daredevil = "ACHIEVEMENT_ID_DAREDEVIL";
    public const string achievement_masochist = "ACHIEVEMENT_ID_MASOCHIST";

    public const string achievement_adsl = "ACHIEVEMENT_ID_ADSL";
    public const string achievement_solidmech = "ACHIEVEMENT_ID_SOLIDMECH";
    public const string achievement_addict = "ACHIEVEMENT_ID_ADDICT";	
    public const string achievement_firefighter = "ACHIEVEMENT_ID_FIREFIGHTER";
    /// <summary>
    /// package_name is not an achievement ID although it sits among them, so code that gathers
    /// every constant of this class by reflection picks it up too.
    /// </summary>
    public const string package_name = "com.bribetix.mechanicescape";
    public const string achievement_boom = "ACHIEVEMENT_ID_BOOM";
    public const string achievement_psychopath = "ACHIEVEMENT_ID_PSYCHOPATH";
    public const string achievement_ninja = "ACHIEVEMENT_ID_NINJA";
    public const string achievement_56k = "ACHIEVEMENT_ID_56K";
    public const string achievement_mecha_love = "ACHIEVEMENT_ID_MECHA_LOVE";
    public const string achievement_nosy = "ACHIEVEMENT_ID_NOSY";
    public const string achievement_kangaroo = "ACHIEVEMENT_ID_KANGAROO";
    public const string achievement_rookie_rider = "ACHIEVEMENT_ID_ROOKIE_RIDER";
    public const string achievement_tireless = "ACHIEVEMENT_ID_TIRELESS";
    public const string achievement_collector = "ACHIEVEMENT_ID_COLLECTOR";
    public const string achievement_catwomech = "ACHIEVEMENT_ID_CATWOMECH";
    public const string achievement_resistant = "ACHIEVEMENT_ID_RESISTANT";
    public const string achievement_conquerant = "ACHIEVEMENT_ID_CONQUERANT";
    public const string achievement_immortal = "ACHIEVEMENT_ID_IMMORTAL";
    public const string achievement_superhero = "ACHIEVEMENT_ID_SUPERHERO";
    public const string achievement_you_are_a_star = "ACHIEVEMENT_ID_YOU_ARE_A_STAR";
    public const string achievement_rider = "ACHIEVEMENT_ID_RIDER";
    public const string achievement_datemechbayo = "ACHIEVEMENT_ID_DATEMECHBAYO";
    public const string achievement_ironmech = "ACHIEVEMENT_ID_IRONMECH";
    public const string achievement_wazowski = "ACHIEVEMENT_ID_WAZOWSKI";
    public const string achievement_rescue_worker = "ACHIEVEMENT_ID_RESCUE_WORKER";
    public const string achievement_greed = "ACHIEVEMENT_ID_GREED";
    public const string achievement_the_sixth_sense = "ACHIEVEMENT_ID_THE_SIXTH_SENSE";
    public const string achievement_optical_fiber = "ACHIEVEMENT_ID_OPTICAL_FIBER";
}

/// <summary>
/// Same field set as AchievementGameCenter, in the same order and with identical strings, so either
/// class can back a call that takes an ID string.
/// </summary>
public static class AchievementGPID
{
    public const string achievement_mecha_girl = "ACHIEVEMENT_ID_MECHA_GIRL";
    public const string achievement_mecha = "ACHIEVEMENT_ID_MECHA";
    public const string achievement_victim = "ACHIEVEMENT_ID_VICTIM";
    public const string achievement_tic_tac = "ACHIEVEMENT_ID_TIC_TAC";
    public const string achievement_tarzan = "ACHIEVEMENT_ID_TARZAN";
    public const string achievement_monkey = "ACHIEVEMENT_ID_MONKEY";
    public const string achievement_human_cannonball = "ACHIEVEMENT_ID_HUMAN_CANNONBALL";
    public const string achievement_hero = "ACHIEVEMENT_ID_HERO";
    public const string achievement_pickachu_ = "ACHIEVEMENT_ID_PICKACHU";
    public const string achievement_acrobat = "ACHIEVEMENT_ID_ACROBAT";
    public const string achievement_locust = "ACHIEVEMENT_ID_LOCUST";
    public const string achievement_frog = "ACHIEVEMENT_ID_FROG";

    public const string achievement_suicidal = "ACHIEVEMENT_ID_SUICIDAL";
    public const string achievement_tenacious = "ACHIEVEMENT_ID_TENACIOUS";
    public const string achievement_daredevil = "ACHIEVEMENT_ID_DAREDEVIL";
    public const string achievement_masochist = "ACHIEVEMENT_ID_MASOCHIST";

    public const string achievement_adsl = "ACHIEVEMENT_ID_ADSL";
    public const string achievement_solidmech = "ACHIEVEMENT_ID_SOLIDMECH";
    public const string achievement_addict = "ACHIEVEMENT_ID_ADDICT";	
    public const string achievement_firefighter = "ACHIEVEMENT_ID_FIREFIGHTER";
    /// <summary>
    /// As in the other class, this package identifier is mixed into the achievement list and must
    /// be skipped when treating the fields as achievements.
    /// </summary>
    public const string package_name = "com.bribetix.mechanicescape";
    public const string achievement_boom = "ACHIEVEMENT_ID_BOOM";
    public const string achievement_psychopath = "ACHIEVEMENT_ID_PSYCHOPATH";
    public const string achievement_ninja = "ACHIEVEMENT_ID_NINJA";
    public const string achievement_56k = "ACHIEVEMENT_ID_56K";
    public const string achievement_mecha_love = "ACHIEVEMENT_ID_MECHA_LOVE";
    public const string achievement_nosy = "ACHIEVEMENT_ID_NOSY";
    public const string achievement_kangaroo = "ACHIEVEMENT_ID_KANGAROO";
    public const string achievement_rookie_rider = "ACHIEVEMENT_ID_ROOKIE_RIDER";
    public const string achievement_tireless = "ACHIEVEMENT_ID_TIRELESS";
    public const string achievement_collector = "ACHIEVEMENT_ID_COLLECTOR";
    public const string achievement_catwomech = "ACHIEVEMENT_ID_CATWOMECH";
    public const string achievement_resistant = "ACHIEVEMENT_ID_RESISTANT";
    public const string achievement_conquerant = "ACHIEVEMENT_ID_CONQUERANT";
    public const string achievement_immortal = "ACHIEVEMENT_ID_IMMORTAL";
    public const string achievement_superhero = "ACHIEVEMENT_ID_SUPERHERO";
    public const string achievement_you_are_a_star = "ACHIEVEMENT_ID_YOU_ARE_A_STAR";
    public const string achievement_rider = "ACHIEVEMENT_ID_RIDER";
    public const string achievement_datemechbayo = "ACHIEVEMENT_ID_DATEMECHBAYO";
    public const string achievement_ironmech = "ACHIEVEMENT_ID_IRONMECH";
    public const string achievement_wazowski = "ACHIEVEMENT_ID_WAZOWSKI";
    public const string achievement_rescue_worker = "ACHIEVEMENT_ID_RESCUE_WORKER";
    public const string achievement_greed = "ACHIEVEMENT_ID_GREED";
    public const string achievement_the_sixth_sense = "ACHIEVEMENT_ID_THE_SIXTH_SENSE";
    public const string achievement_optical_fiber = "ACHIEVEMENT_ID_OPTICAL_FIBER";
}

/// <summary>
/// Contract for a game-service connection; it is internal, so only code in the same assembly can
/// implement or call it.
/// </summary>
internal interface IServiceConnect
{
    /// <summary>
    /// Returns nothing; the outcome is delivered as the bool argument of the callback.
    /// </summary>
    void Login(Action<bool> callback);
    /// <summary>
    /// Takes the achievement as an int, not as one of the string constants above, so a caller needs
    /// its own mapping from constant to number; progress is a double with no range fixed by this
    /// signature.
    /// </summary>
    void UnlockAchievement(int ach_ID, double progress);
    /// <summary>
    /// Takes no arguments and returns nothing, so any failure to show is not reported to the caller
    /// through this method.
    /// </summary>
    void ShowAchievement();
}
