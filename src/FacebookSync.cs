/*
 * Runs the Playtomic leaderboard save and sync calls only when a Facebook session and a network
 * route both exist, and keeps the player's Facebook id, first name and picture URL in PlayerPrefs.
 * Each Save and Sync wrapper checks IsLogin and then forwards to PlaytomicLeaderboard.Instance.
 * When IsLogin is false, SyncPackageLevelClearInfo and SyncPurchasedInfo call their callbacks with
 * a failure result. LogIn checks reachability and then hands off to SaveMyInfo, which queries the
 * Graph API "me" endpoint and stores the profile fields it gets back.
 */
using System;
using JsonFx.Json;
using UnityEngine;

public static class FacebookSync
{
	public static void SaveAllPackageLevelClearInfo()
	{
		if(IsLogin() == true)
		{
			PlaytomicLeaderboard.Instance.SaveAllPackageLevelClearInfo();
		}
	}

	public static void SavePackageLevelClearInfo(Data.Package package)
	{
		if(IsLogin() == true)
		{
			PlaytomicLeaderboard.Instance.SavePackageLevelClearInfo(package);
		}
	}

	public static void SavePurchasedInfo()
	{
		if(IsLogin() == true)
		{
			PlaytomicLeaderboard.Instance.SavePurchasedInfo();
		}
	}

	public static void SyncAllPackageLevelClearInfo(Action<SYNC_MESSAGE,Data.Package,bool> callback = null)
	{
		if(IsLogin() == true)
		{
			PlaytomicLeaderboard.Instance.SyncAllPackageLevelClearInfo(callback);
		}
	}

	public static void SyncPackageLevelClearInfo(Data.Package package, Action<SYNC_MESSAGE,Data.Package> callback = null)
	{
		if(IsLogin() == true)
		{
			PlaytomicLeaderboard.Instance.SyncPackageLevelClearInfo(package,callback);
		}
		else
		{
			if(callback != null)
			{
				callback(SYNC_MESSAGE.FAIL, package);
			}
		}
	}

	public static void SyncPurchasedInfo(Action<bool> callback = null)
	{
		if(IsLogin() == true)
		{
			PlaytomicLeaderboard.Instance.SyncPurchasedInfo(callback);
		}
		else
		{
			if(callback != null)
			{
				callback(false);
			}
		}
	}

	/// <summary>
	/// Returns true only when the SDK reports a session and the device has some network route. It
	/// does not test whether any server answers.
	/// </summary>
	public static bool IsLogin()
	{
		if(FB.IsLoggedIn == false)
		{
			return false;
		}
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Only blanks the three stored profile strings and flushes PlayerPrefs. It makes no Facebook
	/// SDK call, so FB.IsLoggedIn is unchanged by this method.
	/// </summary>
	public static void Logout()
	{
		PlayerPrefs.SetString("MyFacebookId",string.Empty);
		PlayerPrefs.SetString("MyFacebookName",string.Empty);
		PlayerPrefs.SetString("MyFacebookPictureUrl",string.Empty);
		PlayerPrefs.Save();
	}



	/// <summary>
	/// Does not start a Facebook login by itself. SaveMyInfo answers false unless FB.IsLoggedIn is
	/// already true.
	/// </summary>
	public static void LogIn(Action<bool> callback = null)
	{
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			SaveMyInfo(callback);
		}
		else if(callback != null)
		{
			callback(false);
		}
	}
		

	private static void SaveMyInfo(Action<bool> callback = null)
	{
		if(FB.IsLoggedIn == true)
		{
			FB.API("me?fields=id,first_name,last_name,picture", Facebook.HttpMethod.GET, 
			       delegate(FBResult meResponse) 
			       {
					// The response text is deserialized as MyInfo, and only id, first_name and
					// picture.data.url are kept.
					MyInfo		myInfo		= JsonReader.Deserialize<MyInfo>(meResponse.Text);
					PlayerPrefs.SetString("MyFacebookId",		myInfo.id);
					PlayerPrefs.SetString("MyFacebookName",		myInfo.first_name);
					PlayerPrefs.SetString("MyFacebookPictureUrl",myInfo.picture.data.url);
					PlayerPrefs.Save();
					// Success is judged by reading the stored id back, so an empty id in the
					// response is reported as false even though the other fields were already
					// saved.
					if(PlayerPrefs.GetString("MyFacebookId",string.Empty) == string.Empty)
					{
						if(callback != null)
						{
							callback(false);
						}
					}
					else
					{
						if(callback != null)
						{
							callback(true);
						}
					}
				}, 
				null );
		}
		else if(callback != null)
		{
			callback(false);
		}
	}
}
