/*
 * Declares a stats service whose player-stats load returns a pending result, and a result
 * interface that yields player stats.
 */
using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Games.Stats
{
	public interface Stats
	{
		PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats (GoogleApiClient apiClient, bool forceReload);
	}

	public interface Stats_LoadPlayerStatsResult : Result
	{
		PlayerStats getPlayerStats ();
	}
}
