// Stand-in for Unity's Social API (the platform games service): the local user signs in at once; reports are recorded and succeed.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string id { get; }
		string userName { get; }
		bool authenticated { get; }
		bool underage { get; }
		void Authenticate(Action<bool> callback);
		void Authenticate(Action<bool, string> callback);
	}

	sealed class LocalUser : ILocalUser
	{
		public string id { get { return "local-player"; } }
		public string userName { get { return "Player"; } }
		public bool authenticated { get; internal set; }
		public bool underage { get { return false; } }
		public void Authenticate(Action<bool> callback) { authenticated = true; Console.Error.WriteLine("[Social] Authenticate"); if (callback != null) callback(true); }
		public void Authenticate(Action<bool, string> callback) { Authenticate(ok => { if (callback != null) callback(ok, null); }); }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static LocalUser user = new LocalUser();
		/// <summary>Every achievement progress reported (id -> percent).</summary>
		public static readonly Dictionary<string, double> ReportedProgress = new Dictionary<string, double>();

		public static ILocalUser localUser { get { return user; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Console.Error.WriteLine("[Social] ReportProgress " + achievementID + " " + progress);
			lock (ReportedProgress) ReportedProgress[achievementID] = progress;
			if (callback != null) callback(true);
		}

		internal static void Reset()
		{
			user = new LocalUser();
			lock (ReportedProgress) ReportedProgress.Clear();
		}
	}
}
