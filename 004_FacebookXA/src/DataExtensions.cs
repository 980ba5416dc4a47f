/*
 * Builds the app's user, friend and permission models from Graph JSON objects. ToUser reads
 * friends, likes and gender defensively and gets granted permissions through GetPermissions. It
 * throws when a required field is missing.
 */
using System;
using System.Collections.Generic;
using Org.Json;
using Facebook.Common.Model;

namespace Facebook.XA
{
	public static class DataExtensions
	{
		public static FacebookUser ToUser(this JSONObject map)
		{
			if (map == null)
			{
				throw new ArgumentNullException("map");
			}
			var friendsCount = 0;
			var friendsInAppCount = 0;
			var afterCursor = string.Empty;
			var friends = map.OptJSONObject("friends");
			if (friends != null)
			{
				var summary = friends.OptJSONObject("summary");
				if (summary != null)
				{
					// The summary total and the number of returned data entries are kept
					// separately, for example 250 and 3.
					friendsCount = summary.GetInt("total_count");
				}
				var data = friends.OptJSONArray("data");
				if (data != null)
				{
					friendsInAppCount = data.Length();
				}
				var paging = friends.OptJSONObject("paging");
				// A cursor is kept only when paging has a non-blank next link and the cursors
				// object has an after value; otherwise AfterCursor stays empty.
				if (paging != null && paging.Has("next") && paging.Has("cursors") &&
				    !string.IsNullOrWhiteSpace(paging.GetString("next")))
				{
					var cursors = paging.OptJSONObject("cursors");
					if (cursors != null && cursors.Has("after"))
					{
						afterCursor = cursors.GetString("after");
					}
				}
			}
			var genderString = map.OptString("gender");
			var likesList = new List<string>();
			var likes = map.OptJSONObject("likes");
			if (likes != null)
			{
				var likesData = likes.OptJSONArray("data");
				if (likesData != null)
				{
					for (var i = 0; i < likesData.Length(); i++)
					{
						// Each like must be an object with an id; GetString throws otherwise.
						likesList.Add(likesData.GetJSONObject(i).GetString("id"));
					}
				}
			}
			// permissions is required: GetJSONObject throws if the key is missing.
			var perms = GetPermissions(map.GetJSONObject("permissions"));
			// Name, first_name and id are required, and last_name falls back to empty. Gender
			// matches male or female ignoring case; any other value, or a missing one, gives
			// Other.
			return new FacebookUser {
				Name = map.GetString("name"),
				FirstName = map.GetString("first_name"),
				LastName = map.OptString("last_name", string.Empty),
				Id = map.GetString("id"),
				Email = map.OptString("email"),
				Gender =
					string.Equals(genderString, "male", StringComparison.OrdinalIgnoreCase) ? Gender.Male :
					string.Equals(genderString, "female", StringComparison.OrdinalIgnoreCase) ? Gender.Female :
					Gender.Other,
				FriendsCount = friendsCount,
				FriendsInAppCount = friendsInAppCount,
				LikedPages = likesList.ToArray(),
				Permissions = perms.ToArray(),
				AfterCursor = afterCursor
			};
		}

		public static List<string> GetPermissions(this JSONObject map)
		{
			var permissions = new List<string>();
			var permissionJsonArray = map.GetJSONArray("data");
			for (var i = 0; i < permissionJsonArray.Length(); i++)
			{
				var pair = permissionJsonArray.Get(i) as JSONObject;
				// Only entries whose status is exactly "granted" are kept, so email granted and
				// user_likes declined yields just email.
				if (pair.GetString("status") == "granted")
				{
					permissions.Add(pair.GetString("permission"));
				}
			}
			return permissions;
		}

		public static FacebookFriend ToFriend(this JSONObject map)
		{
			if (map == null)
			{
				throw new ArgumentNullException("map");
			}
			// installed defaults to false, and PictureUrl is null unless picture.data exists.
			return new FacebookFriend {
				FullName = map.GetString("name"),
				FirstName = map.GetString("first_name"),
				LastName = map.OptString("last_name", string.Empty),
				Id = map.GetString("id"),
				IsAppUser = map.OptBoolean("installed", defaultValue: false),
				PictureUrl = map.OptJSONObject("picture") != null && map.OptJSONObject("picture").OptJSONObject("data") != null
					? map.OptJSONObject("picture").OptJSONObject("data").OptString("url")
					: null
			};
		}
	}
}
