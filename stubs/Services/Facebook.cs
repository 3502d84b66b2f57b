// Stand-in for the Facebook SDK (Facebook.Unity): init succeeds, login gives a local user and access token, shares are logged and reported as posted.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
	}
	public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
	public interface IShareResult : IResult { string PostId { get; } }

	public class ResultContainer : ILoginResult, IShareResult
	{
		public string Error { get; internal set; }
		public bool Cancelled { get; internal set; }
		public AccessToken AccessToken { get; internal set; }
		public string PostId { get; internal set; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string TokenString { get; private set; }
		public string UserId { get; private set; }

		internal AccessToken(string token, string userId) { TokenString = token; UserId = userId; }
	}

	/// <summary>One local Facebook user on this machine; the tokens it was given stay known, so the PlayFab stand-in can tell who a token belongs to.</summary>
	public static class FB
	{
		const string LocalUserId = "100000000000001";
		static readonly Dictionary<string, string> tokens = new Dictionary<string, string>();

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		internal static string UserForToken(string token)
		{
			lock (tokens) return token != null && tokens.TryGetValue(token, out string user) ? user : null;
		}

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			StandInQueue.Post(() =>
			{
				IsInitialized = true;
				if (onInitComplete != null) onInitComplete();
			});
		}

		public static void ActivateApp() { Debug.Log("[Facebook] ActivateApp"); }

		/// <summary>
		/// Login succeeds at once with a fixed local user and no dialog, unlike the real SDK, where
		/// the user logs in and can cancel.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			var result = new ResultContainer();
			if (!IsInitialized) result.Error = "Facebook SDK is not initialized";
			StandInQueue.Post(() =>
			{
				if (result.Error == null)
				{
					string token = "EAAB" + Guid.NewGuid().ToString("N");
					lock (tokens) tokens[token] = LocalUserId;
					AccessToken.CurrentAccessToken = result.AccessToken = new AccessToken(token, LocalUserId);
				}
				if (callback != null) callback(result);
			});
		}

		public static void LogOut() { AccessToken.CurrentAccessToken = null; }

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			Post("ShareLink " + contentURL + " \"" + contentTitle + "\" \"" + contentDescription + "\"", callback);
		}

		public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
		{
			Post("FeedShare " + link + " \"" + linkName + "\" \"" + linkDescription + "\"", callback);
		}

		/// <summary>
		/// Nothing is published: the share is only logged and the callback always gets a made-up
		/// post id, whereas the real SDK shows a dialog the user can cancel.
		/// </summary>
		static void Post(string what, FacebookDelegate<IShareResult> callback)
		{
			Debug.Log("[Facebook] " + what);
			var result = new ResultContainer { PostId = LocalUserId + "_" + DateTime.UtcNow.Ticks };
			StandInQueue.Post(() => { if (callback != null) callback(result); });
		}
	}
}
