// Stands in for the Facebook SDK for Unity (6.x API as the game uses it). A plain sign-in stand-in:
// nobody is logged in and a login fails, unless a test or the host sets FB.StandInUser (and
// FB.StandInFriends); Login and API then answer with Graph-style JSON built from what was set.
using System;
using System.Collections.Generic;
using System.Text;

public class FBResult
{
	public FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
}

public static class FB
{
	public class StandInAccount
	{
		public string Id, Name, Email;
	}

	public class StandInFriend
	{
		public string Id, Name, PictureUrl;
	}

	// Stand-in only: the account the next Login signs in (null: the login fails).
	public static StandInAccount StandInUser;
	// Stand-in only: the friends "/me/friends" lists for the logged-in user.
	public static List<StandInFriend> StandInFriends = new List<StandInFriend>();

	static StandInAccount user;

	public static bool IsLoggedIn
	{
		get { return user != null; }
	}

	public static string UserId
	{
		get { return user != null ? user.Id : ""; }
	}

	public static void Init(Action onInitComplete)
	{
		if (onInitComplete != null)
			onInitComplete();
	}

	public static void Login(string scope, Action<FBResult> callback)
	{
		user = StandInUser;
		FBResult result = user != null
			? new FBResult("{\"is_logged_in\":true,\"user_id\":" + Quote(user.Id) + "}", null)
			: new FBResult("{\"is_logged_in\":false}", "Login failed: no Facebook account");
		if (callback != null)
			callback(result);
	}

	// Answers "/me" (id, name, email) and "/me/friends" ({"data":[{id, name, picture}]}).
	public static void API(string query, Action<FBResult> callback)
	{
		string path = query.Split('?')[0].Trim('/');
		StringBuilder json = new StringBuilder();
		string error = null;
		if (user == null)
			error = "Not logged in";
		else if (path == "me")
			json.Append("{\"id\":").Append(Quote(user.Id)).Append(",\"name\":").Append(Quote(user.Name))
				.Append(",\"email\":").Append(Quote(user.Email)).Append('}');
		else if (path == "me/friends")
		{
			json.Append("{\"data\":[");
			for (int i = 0; i < StandInFriends.Count; i++)
			{
				StandInFriend friend = StandInFriends[i];
				json.Append(i > 0 ? ",{\"id\":" : "{\"id\":").Append(Quote(friend.Id)).Append(",\"name\":").Append(Quote(friend.Name))
					.Append(",\"picture\":{\"data\":{\"url\":").Append(Quote(friend.PictureUrl)).Append("}}}");
			}
			json.Append("]}");
		}
		else
			error = "Unsupported query: " + query;
		if (callback != null)
			callback(new FBResult(error == null ? json.ToString() : "", error));
	}

	static string Quote(string value)
	{
		return System.Text.Json.JsonSerializer.Serialize(value);
	}
}

namespace Facebook.MiniJSON
{
	// The game only names this namespace in a using.
	internal static class NamespacePlaceholder
	{
	}
}
