/*
 * Declares internal client contracts: a factory for platform configuration and token clients, a
 * callback-based player-stats fetch taking a native handle, a progress-reporting delegate, and
 * token retrieval by server client ID.
 */
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
	internal interface IClientImpl
	{
		GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration ();

		TokenClient CreateTokenClient ();

		void GetPlayerStats (IntPtr apiClient, Action<CommonStatusCodes, PlayGamesLocalUser.PlayerStats> callback);
	}

	internal delegate void ReportProgress (string id, double progress, Action<bool> callback);

	internal interface TokenClient
	{
		string GetEmail ();

		string GetAccessToken ();

		string GetAuthorizationCode (string serverClientId);

		string GetIdToken (string serverClientId);
	}
}
