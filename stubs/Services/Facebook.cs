// Stand-in for the social-network SDK: signs in a local test user and answers "me" queries with that user's data.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}
}

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static string Serialize(object obj)
		{
			return System.Text.Json.JsonSerializer.Serialize(obj, obj == null ? typeof(object) : obj.GetType());
		}
	}
}

/// <summary>Result text of a login or API call.</summary>
public class FBResult
{
	internal FBResult(string text)
	{
		Text = text;
	}

	public string Text { get; private set; }
}

public static class FB
{
	/// <summary>The local test user; a test may switch to another player.</summary>
	public static string testUserId = "100001";
	public static string testUserFirstName = "Tester";
	public static string testUserLastName = "Player";

	/// <summary>The session is remembered on the device, as the SDK does, so it outlasts a restart.</summary>
	public static bool IsLoggedIn
	{
		get { return PlayerPrefs.GetInt("FB.session", 0) == 1; }
		private set { PlayerPrefs.SetInt("FB.session", value ? 1 : 0); }
	}

	/// <summary>Signs in the local test user and calls back at once.</summary>
	public static void Login(string scope, Action<FBResult> callback)
	{
		IsLoggedIn = true;
		Debug.Log("[facebook] logged in as " + testUserId + " (scope " + scope + ")");
		string text = Facebook.MiniJSON.Json.Serialize(new Dictionary<string, object>
		{
			{ "is_logged_in", true },
			{ "user_id", testUserId },
		});
		if (callback != null)
		{
			callback(new FBResult(text));
		}
	}

	public static void Logout()
	{
		if (IsLoggedIn)
		{
			Debug.Log("[facebook] logged out " + testUserId);
		}
		IsLoggedIn = false;
	}

	/// <summary>Answers "me" queries with the signed-in test user.</summary>
	public static void API(string query, Facebook.HttpMethod method, Action<FBResult> callback, Dictionary<string, string> formData = null)
	{
		string text;
		if (query == null || !query.StartsWith("me", StringComparison.Ordinal))
		{
			text = Error("unsupported query");
		}
		else if (!IsLoggedIn)
		{
			text = Error("not logged in");
		}
		else
		{
			Dictionary<string, object> url = new Dictionary<string, object> { { "url", "https://graph.example/" + testUserId + "/picture" } };
			text = Facebook.MiniJSON.Json.Serialize(new Dictionary<string, object>
			{
				{ "id", testUserId },
				{ "first_name", testUserFirstName },
				{ "last_name", testUserLastName },
				{ "picture", new Dictionary<string, object> { { "data", url } } },
			});
		}
		Debug.Log("[facebook] " + method + " " + query);
		if (callback != null)
		{
			callback(new FBResult(text));
		}
	}

	static string Error(string message)
	{
		return Facebook.MiniJSON.Json.Serialize(new Dictionary<string, object> { { "error", message } });
	}
}
