// Stand-in for the PlayFab service itself: a plain in-memory server for this process (accounts, user data, virtual currency, the game's cloud script functions).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine.Purchasing;

namespace PlayFab
{
	public static class PlayFabStandIn
	{
		internal const string CustomId = "CustomId", AndroidDeviceId = "AndroidDeviceId", Facebook = "Facebook";
		const string SaveKey = "saveData";

		internal sealed class Account
		{
			public string PlayFabId;
			public DateTime Created = DateTime.UtcNow;
			public readonly Dictionary<string, string> Links = new Dictionary<string, string>();
			public readonly Dictionary<string, UserDataRecord> Data = new Dictionary<string, UserDataRecord>();
			public readonly Dictionary<string, int> Currency = new Dictionary<string, int>();
			public JObject Stats = new JObject();
		}

		internal sealed class Fault : Exception
		{
			internal readonly PlayFabError error;
			internal Fault(PlayFabError e) : base(e.ErrorMessage) { error = e; }
		}

		static readonly List<Account> accounts = new List<Account>();
		static Account session;
		static int sessionEpoch;

		/// <summary>Test hook: the game balance (JSON) that RetrieveGameBalance hands out; null (the default) means none is stored, so the game keeps its own.</summary>
		public static string GameBalance;

		/// <summary>Test hook: fields (JSON) the server adds to VersionCheck's answer, e.g. a newer "latest" with "UpdateAvailable", a "force-list" or an "EventString"; null (the default) adds none.</summary>
		public static string VersionCheckReply;

		/// <summary>Test hook: forgets every account, the session, the stored balance and any callback not yet delivered.</summary>
		public static void Reset()
		{
			accounts.Clear();
			session = null;
			GameBalance = null;
			VersionCheckReply = null;
			StandInQueue.Clear();
		}

		/// <summary>The signed-in account; a restart of the engine ends the session as an app restart does.</summary>
		internal static Account Session { get { return session != null && sessionEpoch == StandInQueue.Epoch ? session : null; } }

		internal static Fault Fail(PlayFabErrorCode code, string message)
		{
			return new Fault(new PlayFabError { HttpCode = 400, HttpStatus = "BadRequest", Error = code, ErrorMessage = message });
		}

		/// <summary>Runs the request on a later frame, on the main thread, and answers through one of the callbacks.</summary>
		internal static void Call<T>(bool needsLogin, Func<Account, T> work, Action<T> ok, Action<PlayFabError> fail)
		{
			StandInQueue.Post(() =>
			{
				T result;
				try
				{
					Account a = Session;
					if (needsLogin && a == null) throw Fail(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
					result = work(a);
				}
				catch (Fault f)
				{
					if (fail != null) fail(f.error);
					return;
				}
				if (ok != null) ok(result);
			});
		}

		static Account Find(string kind, string key)
		{
			return accounts.Find(a => a.Links.TryGetValue(kind, out string k) && k == key);
		}

		/// <summary>The account linked to that id (made if asked); its player id is stable for the id that made it.</summary>
		internal static LoginResult Login(string kind, string key, bool create)
		{
			if (string.IsNullOrEmpty(key)) throw Fail(PlayFabErrorCode.InvalidParams, kind + " is missing");
			Account a = Find(kind, key);
			bool created = a == null;
			if (created)
			{
				if (!create) throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
				byte[] h = SHA256.HashData(Encoding.UTF8.GetBytes(kind + ":" + key));
				a = new Account { PlayFabId = Convert.ToHexString(h, 0, 8) };
				a.Links[kind] = key;
				accounts.Add(a);
			}
			session = a;
			sessionEpoch = StandInQueue.Epoch;
			return new LoginResult { PlayFabId = a.PlayFabId, SessionTicket = a.PlayFabId + "-" + Guid.NewGuid().ToString("N"), NewlyCreated = created };
		}

		internal static void Link(Account a, string kind, string key, bool force)
		{
			if (string.IsNullOrEmpty(key)) throw Fail(PlayFabErrorCode.InvalidParams, kind + " is missing");
			Account other = Find(kind, key);
			if (other != null && other != a)
			{
				if (!force) throw Fail(kind == CustomId ? PlayFabErrorCode.LinkedIdentifierAlreadyClaimed : PlayFabErrorCode.LinkedAccountAlreadyClaimed, kind + " is linked to another account");
				other.Links.Remove(kind);
			}
			a.Links[kind] = key;
		}

		internal static string FacebookUser(string accessToken)
		{
			string user = global::Facebook.Unity.FB.UserForToken(accessToken);
			if (user == null) throw Fail(PlayFabErrorCode.InvalidParams, "Invalid Facebook access token");
			return user;
		}

		internal static ModifyUserVirtualCurrencyResult ChangeCurrency(Account a, string code, int change)
		{
			if (string.IsNullOrEmpty(code)) throw Fail(PlayFabErrorCode.InvalidVirtualCurrency, "Virtual currency missing");
			a.Currency.TryGetValue(code, out int balance);
			if (balance + change < 0) throw Fail(PlayFabErrorCode.InsufficientFunds, "Insufficient funds");
			a.Currency[code] = balance + change;
			return new ModifyUserVirtualCurrencyResult { PlayFabId = a.PlayFabId, VirtualCurrency = code, BalanceChange = change, Balance = balance + change };
		}

		/// <summary>A receipt counts once, and only if the stand-in store issued it for a paid purchase.</summary>
		internal static void Redeem(Func<StandInStore.Receipt, bool> match)
		{
			StandInStore.Receipt r = StandInStore.Find(match);
			if (r == null) throw Fail(PlayFabErrorCode.InvalidReceipt, "Receipt is not valid");
			if (r.Redeemed) throw Fail(PlayFabErrorCode.ReceiptAlreadyUsed, "Receipt has already been used");
			r.Redeemed = true;
		}

		// ---- the cloud script functions the game calls

		internal static ExecuteCloudScriptResult RunCloudScript(Account a, string name, object parameter)
		{
			JObject p = parameter != null ? JObject.FromObject(parameter) : new JObject();
			var result = new ExecuteCloudScriptResult { FunctionName = name };
			JObject r = null;
			switch (name)
			{
				case "CheckAndSave": r = CheckAndSave(a, (string)(p["saveDataString"] ?? p["curCloudSave"])); break;
				case "VersionCheck": r = VersionCheck(a, (string)p["VersionCode"]); break;
				case "UnixCheck": r = new JObject { ["unixtime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() }; break;
				case "RetrieveGameBalance": r = GameBalance != null ? JObject.Parse(GameBalance) : null; break;
				case "UpdateUserStatData": a.Stats = p; break;
				default:
					result.Error = new ScriptExecutionError { Error = "CloudScriptNotFound", Message = "No function named " + name + " was found to execute" };
					break;
			}
			result.FunctionResult = r != null ? JsonObject.From(r) : null;
			return result;
		}

		static string StoredSave(Account a)
		{
			if (!a.Data.TryGetValue(SaveKey, out UserDataRecord rec) || string.IsNullOrEmpty(rec.Value)) return null;
			try { return Encoding.UTF8.GetString(Convert.FromBase64String(rec.Value)); }
			catch (FormatException) { return null; }
		}

		static JObject ParseSave(string json)
		{
			try { return JObject.Parse(json); }
			catch (Exception) { return new JObject(); }
		}

		static int CompareVersions(string a, string b)
		{
			if (Version.TryParse(a, out Version va) && Version.TryParse(b, out Version vb)) return va.CompareTo(vb);
			return string.CompareOrdinal(a ?? "", b ?? "");
		}

		/// <summary>Keeps the newer progress: a save from an older client than the stored one is refused (outdated_save); a save with fewer
		/// blocks collected than the stored one is refused with the stored save as conflictSave (not_saved); otherwise it is stored (saved).
		/// custom_id is the account's linked custom id, if it has one.</summary>
		static JObject CheckAndSave(Account a, string save)
		{
			var r = new JObject();
			string stored = StoredSave(a);
			if (string.IsNullOrEmpty(save)) r["resultMessage"] = "not_saved";
			else if (stored != null && stored != save)
			{
				JObject s = ParseSave(stored), n = ParseSave(save);
				if (CompareVersions((string)s["SaveVersion"], (string)n["SaveVersion"]) > 0) r["resultMessage"] = "outdated_save";
				else if (((double?)s["totalBlocks"] ?? 0) > ((double?)n["totalBlocks"] ?? 0))
				{
					r["resultMessage"] = "not_saved";
					r["conflictSave"] = stored;
				}
			}
			if (r["resultMessage"] == null)
			{
				a.Data[SaveKey] = new UserDataRecord { Value = Convert.ToBase64String(Encoding.UTF8.GetBytes(save)), LastUpdated = DateTime.UtcNow, Permission = UserDataPermission.Private };
				r["resultMessage"] = "saved";
			}
			if (a.Links.TryGetValue(CustomId, out string customId)) r["custom_id"] = customId;
			return r;
		}

		/// <summary>The current version is the game's own (Common.AppVersion); with the server time, the stored save to load and the offerwall flag.</summary>
		static JObject VersionCheck(Account a, string clientVersion)
		{
			string current = GameVersion() ?? clientVersion;
			var r = new JObject
			{
				["UpdateAvailable"] = CompareVersions(current, clientVersion) > 0,
				["latest"] = current,
				["latest-text"] = "",
				["unixtime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
				["OfferwallAvailable"] = true,
			};
			if (a.Data.TryGetValue(SaveKey, out UserDataRecord rec)) r["LoadData"] = rec.Value;
			if (VersionCheckReply != null) r.Merge(JObject.Parse(VersionCheckReply));
			return r;
		}

		static string GameVersion()
		{
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				FieldInfo f = asm.GetType("Fentetix.Common")?.GetField("AppVersion", BindingFlags.Public | BindingFlags.Static);
				if (f != null) return f.GetValue(null) as string;
			}
			return null;
		}
	}
}
