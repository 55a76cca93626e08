// Stand-in for the ad networks (interstitials, banners, cross-promotion): they only log what would be shown.
using UnityEngine;

public class AdInterstitial
{
	static readonly AdInterstitial instance = new AdInterstitial();

	public static AdInterstitial Instance
	{
		get { return instance; }
	}

	/// <summary>Store item that turns ads off.</summary>
	public string adfreeItemName;
}

public class CPHelper
{
	public void startCPInterstitial()
	{
		Debug.Log("[ads] cross-promotion interstitial started");
	}
}

namespace PriveLio.Promotion
{
	public class Banner
	{
		Banner()
		{
		}

		/// <summary>Shows a banner of the given network at the top or bottom.</summary>
		public static Banner Create(string network, bool top)
		{
			Debug.Log("[ads] banner " + network + " shown");
			return new Banner();
		}
	}
}

namespace ChartboostSDK
{
	public class Chartboost
	{
	}
}
