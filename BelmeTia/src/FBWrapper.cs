using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The game's Facebook component (on the GameManager object): init, login, the player's details
/// and friends, read from the Graph JSON the SDK's API results carry.
/// </summary>
public class FBWrapper : MonoBehaviour
{
	public delegate void OnLoginResponse(FBResult result);
	public delegate void OnGetUserDetailResponse(FBUserDetail userDetail);

	public class FBUserDetail
	{
		public string fbId;
		public string userName;
		public string email;
	}

	public class FBFriend : ICellData
	{
		public string Id;
		public string Name;
		public string ProfilePicUrl;
	}

	public void CallFBInit(Action onInitComplete)
	{
		FB.Init(onInitComplete);
	}

	/// <summary>
	/// The callback runs on success and failure alike; callers check FB.IsLoggedIn.
	/// </summary>
	public void CallFBLogin(OnLoginResponse onLogin)
	{
		FB.Login("public_profile,email,user_friends", result => onLogin(result));
	}

	/// <summary>
	/// Gives null when the request fails; email is null when the account shares none.
	/// </summary>
	public void CallFBGetUserDetails(OnGetUserDetailResponse onUserDetail)
	{
		FB.API("/me?fields=id,name,email", result =>
		{
			FBUserDetail detail = null;
			if (string.IsNullOrEmpty(result.Error))
			{
				JsonData me = JsonMapper.ToObject(result.Text);
				detail = new FBUserDetail();
				detail.fbId = Field(me, "id");
				detail.userName = Field(me, "name");
				detail.email = Field(me, "email");
			}
			onUserDetail(detail);
		});
	}

	/// <summary>
	/// Friends who also play; an empty list when the request fails.
	/// </summary>
	public void CallFbGetFriends(Action<List<FBFriend>> onFriends)
	{
		FB.API("/me/friends?fields=id,name,picture", result =>
		{
			List<FBFriend> friends = new List<FBFriend>();
			if (string.IsNullOrEmpty(result.Error))
			{
				JsonData data = JsonMapper.ToObject(result.Text)["data"];
				for (int i = 0; i < data.Count; i++)
				{
					FBFriend friend = new FBFriend();
					friend.Id = Field(data[i], "id");
					friend.Name = Field(data[i], "name");
					if (data[i].ContainsKey("picture") && data[i]["picture"] != null)
						friend.ProfilePicUrl = Field(data[i]["picture"]["data"], "url");
					friends.Add(friend);
				}
			}
			onFriends(friends);
		});
	}

	static string Field(JsonData data, string key)
	{
		return data.ContainsKey(key) && data[key] != null ? data[key].ToString() : null;
	}
}
