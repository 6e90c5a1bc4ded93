// Stand-in for the Tapjoy ad network plug-in: records whether the display banner shows and keeps a currency balance.
using UnityEngine;

public static class TapjoyPluginIOS
{
	/// <summary>Whether the display ad banner is showing (read by the host).</summary>
	public static bool displayAdShown { get; private set; }

	/// <summary>The player's currency on the ad network; 0 unless a test sets it.</summary>
	internal static int currencyBalance;

	public static void ShowDisplayAd()
	{
		displayAdShown = true;
	}

	public static void HideDisplayAd()
	{
		displayAdShown = false;
	}

	/// <summary>The currency balance (tap points) the network holds for this player.</summary>
	public static int GetTapPoints()
	{
		return currencyBalance;
	}
}
