using UnityEngine;

/// <summary>
/// Defines the market you are creating the app for.
/// </summary>
public enum UniRateMarketType
{
	/// <summary>
	/// Creating for Google Play.
	/// </summary>
	GooglePlay,

	/// <summary>
	/// Creating for Amazon App Store.
	/// </summary>
	AmazonAppstore,
}
