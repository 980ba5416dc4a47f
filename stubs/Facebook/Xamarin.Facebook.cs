// Stand-in for the Facebook SDK v4 Xamarin binding (Xamarin.Facebook), which no registry serves.
// A plain sign-in service: it signs in one local test user (StandInUser) and answers the Graph
// requests for that user and a few friends of theirs. Nothing leaves this machine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.OS;
using Newtonsoft.Json.Linq;
using Org.Json;

namespace Xamarin.Facebook
{
	/// <summary>
	/// The one local user the stand-in signs in, with their friends (id, first name, last name and
	/// whether they have the app). CancelsLogin is for tests: the login dialog then ends as
	/// cancelled.
	/// </summary>
	public static class StandInUser
	{
		public const string Id = "100000000000001";
		public const string Name = "Test User";
		public const string FirstName = "Test";
		public const string LastName = "User";
		public const string Email = "test.user@localhost";

		public static readonly (string Id, string FirstName, string LastName, bool HasApp)[] Friends = {
			("100000000000002", "Ann", "Lee", true),
			("100000000000003", "Bob", "Stone", false),
			("100000000000004", "Cid", "Moss", true),
			("100000000000005", "Dee", "Park", false),
		};

		public static bool CancelsLogin { get; set; }
	}

	public enum LoggingBehavior
	{
		AppEvents,
		Cache,
		DeveloperErrors,
		GraphApiDebugInfo,
		GraphApiDebugWarning,
		IncludeAccessTokens,
		IncludeRawResponses,
		Requests,
	}

	public enum HttpMethod
	{
		Get,
		Post,
	}

	public static class FacebookSdk
	{
		public interface IInitializeCallback
		{
			void OnInitialized ();
		}

		public static bool IsInitialized { get; private set; }

		public static string ApplicationId { get; set; }

		public static bool IsDebugEnabled { get; set; }

		public static void SdkInitialize (Context context, IInitializeCallback callback)
		{
			IsInitialized = true;
			callback?.OnInitialized ();
		}

		/// <summary>
		/// The stand-in writes no SDK log, so the behaviours are not kept.
		/// </summary>
		public static void AddLoggingBehavior (LoggingBehavior behavior)
		{
		}
	}

	public class AccessToken : Java.Lang.Object
	{
		public AccessToken (string token, ICollection<string> permissions, ICollection<string> declinedPermissions, Java.Util.Date expires)
		{
			Token = token;
			Permissions = permissions;
			DeclinedPermissions = declinedPermissions;
			Expires = expires;
		}

		public static AccessToken CurrentAccessToken { get; set; }

		public string Token { get; }

		public ICollection<string> Permissions { get; }

		public ICollection<string> DeclinedPermissions { get; }

		public Java.Util.Date Expires { get; }

		public bool IsExpired => !Expires.After (new Java.Util.Date ());
	}

	public class FacebookException : Java.Lang.RuntimeException
	{
		public FacebookException (string message) : base (message)
		{
		}
	}

	public class FacebookAuthorizationException : FacebookException
	{
		public FacebookAuthorizationException (string message) : base (message)
		{
		}
	}

	public class FacebookOperationCanceledException : FacebookException
	{
		public FacebookOperationCanceledException (string message) : base (message)
		{
		}
	}

	public class FacebookServiceException : FacebookException
	{
		public FacebookServiceException (FacebookRequestError requestError, string message) : base (message)
		{
			RequestError = requestError;
		}

		public FacebookRequestError RequestError { get; }
	}

	public interface IFacebookCallback
	{
		void OnCancel ();
		void OnError (FacebookException error);
		void OnSuccess (Java.Lang.Object result);
	}

	public interface ICallbackManager
	{
		bool OnActivityResult (int requestCode, int resultCode, Intent data);
	}

	public static class CallbackManagerFactory
	{
		public static ICallbackManager Create ()
		{
			return new CallbackManager ();
		}

		/// <summary>
		/// The stand-in's dialogs complete at once, so no activity result is ever waited for.
		/// </summary>
		private sealed class CallbackManager : ICallbackManager
		{
			public bool OnActivityResult (int requestCode, int resultCode, Intent data)
			{
				return false;
			}
		}
	}

	public class FacebookRequestError : Java.Lang.Object
	{
		public enum Category
		{
			LoginRecoverable,
			Other,
			Transient,
		}

		private readonly Category _category;

		public FacebookRequestError (int errorCode, string errorMessage, Category category)
		{
			ErrorCode = errorCode;
			ErrorMessage = errorMessage;
			_category = category;
		}

		public int ErrorCode { get; }

		public string ErrorMessage { get; }

		public Category GetCategory ()
		{
			return _category;
		}
	}

	public class GraphResponse : Java.Lang.Object
	{
		public GraphResponse (string rawResponse, FacebookRequestError error)
		{
			RawResponse = rawResponse;
			Error = error;
			if (rawResponse != null)
				JSONObject = new JSONObject (rawResponse);
		}

		public string RawResponse { get; }

		public JSONObject JSONObject { get; }

		public FacebookRequestError Error { get; }
	}

	/// <summary>
	/// Answers the paths the app asks for on behalf of StandInUser: "me" (its friends edge lists
	/// the friends with the app, its summary counts them all), "me/permissions", the friend lists
	/// (all friends, or those without the app for invitable friends) with the fields asked for,
	/// and posts (a new post id).
	/// </summary>
	public class GraphRequest : Java.Lang.Object
	{
		public interface ICallback
		{
			void OnCompleted (GraphResponse response);
		}

		public interface IGraphJSONObjectCallback
		{
			void OnCompleted (JSONObject obj, GraphResponse response);
		}

		public interface IGraphJSONArrayCallback
		{
			void OnCompleted (JSONArray objects, GraphResponse response);
		}

		private static int _lastPostId;

		private readonly AccessToken _accessToken;
		private readonly string _graphPath;
		private readonly HttpMethod _httpMethod;
		private readonly Action<GraphResponse> _complete;

		public GraphRequest (AccessToken accessToken, string graphPath, Bundle parameters, HttpMethod httpMethod, ICallback callback)
			: this (accessToken, graphPath, parameters, httpMethod, response => callback?.OnCompleted (response))
		{
		}

		private GraphRequest (AccessToken accessToken, string graphPath, Bundle parameters, HttpMethod httpMethod, Action<GraphResponse> complete)
		{
			_accessToken = accessToken;
			_graphPath = graphPath;
			_httpMethod = httpMethod;
			_complete = complete;
			Parameters = parameters ?? new Bundle ();
		}

		public Bundle Parameters { get; }

		public static GraphRequest NewMeRequest (AccessToken accessToken, IGraphJSONObjectCallback callback)
		{
			return new GraphRequest (accessToken, "me", null, HttpMethod.Get,
				response => callback?.OnCompleted (response.JSONObject, response));
		}

		public static GraphRequest NewMyFriendsRequest (AccessToken accessToken, IGraphJSONArrayCallback callback)
		{
			return new GraphRequest (accessToken, "me/friends", null, HttpMethod.Get,
				response => callback?.OnCompleted (response.JSONObject?.OptJSONArray ("data"), response));
		}

		public static GraphRequest NewGraphPathRequest (AccessToken accessToken, string graphPath, ICallback callback)
		{
			return new GraphRequest (accessToken, graphPath, null, HttpMethod.Get, callback);
		}

		public void ExecuteAsync ()
		{
			_complete (Execute ());
		}

		private GraphResponse Execute ()
		{
			if (_accessToken == null || _accessToken.IsExpired)
				return new GraphResponse (null, new FacebookRequestError (190, "An active access token must be used.", FacebookRequestError.Category.LoginRecoverable));

			var path = _graphPath.Trim ('/');
			if (_httpMethod == HttpMethod.Post && Parameters.GetString ("method") != "get")
				return new GraphResponse (new JObject { ["id"] = $"{StandInUser.Id}_{Interlocked.Increment (ref _lastPostId)}" }.ToString (), null);

			switch (path) {
			case "me":
				return new GraphResponse (new JObject {
					["id"] = StandInUser.Id,
					["name"] = StandInUser.Name,
					["first_name"] = StandInUser.FirstName,
					["last_name"] = StandInUser.LastName,
					["email"] = StandInUser.Email,
					["friends"] = new JObject {
						["data"] = new JArray (StandInUser.Friends.Where (f => f.HasApp).Select (f => new JObject { ["id"] = f.Id })),
						["summary"] = new JObject { ["total_count"] = StandInUser.Friends.Length },
					},
					["likes"] = new JObject { ["data"] = new JArray () },
					["permissions"] = PermissionsOf (_accessToken),
				}.ToString (), null);
			case "me/permissions":
				return new GraphResponse (PermissionsOf (_accessToken).ToString (), null);
			case "me/friends":
			case "me/invitable_friends":
				var fields = (Parameters.GetString ("fields") ?? "id").Split (',');
				var friends = StandInUser.Friends.Where (f => path == "me/friends" || !f.HasApp);
				return new GraphResponse (new JObject { ["data"] = new JArray (friends.Select (f => FriendOf (f, fields))) }.ToString (), null);
			default:
				return new GraphResponse (null, new FacebookRequestError (803, $"Unknown path components: /{path}", FacebookRequestError.Category.Other));
			}
		}

		/// <summary>
		/// The fields asked for that the friend has; installed is only there for a friend with the
		/// app.
		/// </summary>
		private static JObject FriendOf ((string Id, string FirstName, string LastName, bool HasApp) friend, string[] fields)
		{
			var values = new Dictionary<string, JToken> {
				["id"] = friend.Id,
				["name"] = friend.FirstName + " " + friend.LastName,
				["first_name"] = friend.FirstName,
				["last_name"] = friend.LastName,
			};
			if (friend.HasApp)
				values["installed"] = true;
			var result = new JObject ();
			foreach (var field in fields.Where (values.ContainsKey))
				result[field] = values[field];
			return result;
		}

		private static JObject PermissionsOf (AccessToken accessToken)
		{
			var granted = accessToken.Permissions.Select (p => new JObject { ["permission"] = p, ["status"] = "granted" });
			var declined = accessToken.DeclinedPermissions.Select (p => new JObject { ["permission"] = p, ["status"] = "declined" });
			return new JObject { ["data"] = new JArray (granted.Concat (declined)) };
		}
	}
}
