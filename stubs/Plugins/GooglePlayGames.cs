// Stands in for the Google Play Games plugin and the Google Play Services (Android) bindings: the types that
// src/GooglePlayGames and src/Com name. Nothing calls into them, so they are empty.
namespace GooglePlayGames
{
    public class PlayGamesLocalUser
    {
        public class PlayerStats
        {
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes
    {
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration
    {
    }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    public class GoogleApiClient
    {
    }

    // R is a Result of the game's bindings, which this assembly cannot name.
    public class PendingResult<R>
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class PlayerStats
    {
    }

    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
