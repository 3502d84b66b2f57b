// Stand-in for the PlayFab client SDK (PlayFabClientAPI, PlayFabSettings, PlayFabError, PlayFabErrorCode): every call goes to the in-memory server in PlayFabStandIn and answers on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;

namespace PlayFab
{
	public static class PlayFabSettings
	{
		/// <summary>The title id that ships with the game: a placeholder id unless the game sets its own.</summary>
		public static string TitleId { get; set; } = "00000";
	}

	public enum PlayFabErrorCode
	{
		Success = 0,
		Unknown = 1,
		InvalidParams = 1000,
		AccountNotFound = 1001,
		LinkedAccountAlreadyClaimed = 1012,
		InvalidReceipt = 1021,
		ReceiptAlreadyUsed = 1022,
		ReceiptCancelled = 1023,
		InvalidVirtualCurrency = 1051,
		InsufficientFunds = 1059,
		NotAuthenticated = 1074,
		ReceiptDoesNotContainInAppItems = 1096,
		ReceiptContainsMultipleInAppItems = 1097,
		InvalidBundleID = 1098,
		InvalidSessionTicket = 1100,
		InvalidCurrencyCode = 1178,
		NoMatchingCatalogItemForReceipt = 1179,
		LinkedIdentifierAlreadyClaimed = 1184,
		ExpiredAuthToken = 1273,
	}

	public class PlayFabError
	{
		public int HttpCode;
		public string HttpStatus;
		public PlayFabErrorCode Error;
		public string ErrorMessage;

		public string GenerateErrorReport() { return HttpCode + " " + HttpStatus + ": " + Error + " (" + (int)Error + ") " + ErrorMessage; }
		public override string ToString() { return GenerateErrorReport(); }
	}

	public static class PlayFabClientAPI
	{
		public static bool IsClientLoggedIn() { return PlayFabStandIn.Session != null; }

		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			// customData is ignored by every call in this class, whereas the PlayFab SDK hands it
			// back on the result or error passed to the callback.
			PlayFabStandIn.Call(false, a => PlayFabStandIn.Login(PlayFabStandIn.CustomId, request.CustomId, request.CreateAccount == true), resultCallback, errorCallback);
		}

		public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			PlayFabStandIn.Call(false, a => PlayFabStandIn.Login(PlayFabStandIn.AndroidDeviceId, request.AndroidDeviceId, request.CreateAccount == true), resultCallback, errorCallback);
		}

		public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			PlayFabStandIn.Call(false, a => PlayFabStandIn.Login(PlayFabStandIn.Facebook, PlayFabStandIn.FacebookUser(request.AccessToken), request.CreateAccount == true), resultCallback, errorCallback);
		}

		public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			PlayFabStandIn.Call(true, a => { PlayFabStandIn.Link(a, PlayFabStandIn.Facebook, PlayFabStandIn.FacebookUser(request.AccessToken), false); return new LinkFacebookAccountResult(); }, resultCallback, errorCallback);
		}

		public static void LinkCustomID(LinkCustomIDRequest request, Action<LinkCustomIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			PlayFabStandIn.Call(true, a => { PlayFabStandIn.Link(a, PlayFabStandIn.CustomId, request.CustomId, false); return new LinkCustomIDResult(); }, resultCallback, errorCallback);
		}

		public static void LinkAndroidDeviceID(LinkAndroidDeviceIDRequest request, Action<LinkAndroidDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			PlayFabStandIn.Call(true, a => { PlayFabStandIn.Link(a, PlayFabStandIn.AndroidDeviceId, request.AndroidDeviceId, request.ForceLink == true); return new LinkAndroidDeviceIDResult(); }, resultCallback, errorCallback);
		}

		public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			PlayFabStandIn.Call(true, a =>
			{
				string customId = a.Links.TryGetValue(PlayFabStandIn.CustomId, out string c) ? c : null;
				// Only the id, creation time and custom-id link are reported; Facebook and Android
				// device links held in a.Links are not, whereas PlayFab's account info has
				// FacebookInfo and similar fields for them.
				return new GetAccountInfoResult { AccountInfo = new UserAccountInfo { PlayFabId = a.PlayFabId, Created = a.Created, CustomIdInfo = customId != null ? new UserCustomIdInfo { CustomId = customId } : null } };
			}, resultCallback, errorCallback);
		}

		public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			PlayFabStandIn.Call(true, a =>
			{
				if (request.Data != null)
					foreach (var kv in request.Data)
						a.Data[kv.Key] = new UserDataRecord { Value = kv.Value, LastUpdated = DateTime.UtcNow, Permission = request.Permission ?? UserDataPermission.Private };
				return new UpdateUserDataResult();
			}, resultCallback, errorCallback);
		}

		public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			PlayFabStandIn.Call(true, a => new GetUserDataResult
			{
				Data = a.Data.Where(kv => request.Keys == null || request.Keys.Contains(kv.Key)).ToDictionary(kv => kv.Key, kv => kv.Value)
			}, resultCallback, errorCallback);
		}

		public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			// Inventory is always an empty list here, even after a purchase is confirmed or
			// validated, whereas PlayFab returns the items the player owns; only the virtual
			// currency balances come from the account.
			PlayFabStandIn.Call(true, a => new GetUserInventoryResult { Inventory = new List<ItemInstance>(), VirtualCurrency = new Dictionary<string, int>(a.Currency) }, resultCallback, errorCallback);
		}

		public static void AddUserVirtualCurrency(AddUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			PlayFabStandIn.Call(true, a => PlayFabStandIn.ChangeCurrency(a, request.VirtualCurrency, request.Amount), resultCallback, errorCallback);
		}

		public static void SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			PlayFabStandIn.Call(true, a => PlayFabStandIn.ChangeCurrency(a, request.VirtualCurrency, -request.Amount), resultCallback, errorCallback);
		}

		public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			PlayFabStandIn.Call(true, a => PlayFabStandIn.RunCloudScript(a, request.FunctionName, request.FunctionParameter), resultCallback, errorCallback);
		}

		/// <summary>No segments are defined on this server.</summary>
		public static void GetPlayerSegments(GetPlayerSegmentsRequest request, Action<GetPlayerSegmentsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			PlayFabStandIn.Call(true, a => new GetPlayerSegmentsResult { Segments = new List<GetSegmentResult>() }, resultCallback, errorCallback);
		}

		public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			// The receipt is matched only by its JSON and signature against receipts this server
			// knows; CurrencyCode and PurchasePrice are never read, and the iOS and Amazon
			// validators below likewise match on one field each.
			PlayFabStandIn.Call(true, a => { PlayFabStandIn.Redeem(r => r.Json == request.ReceiptJson && r.Signature == request.Signature); return new ValidateGooglePlayPurchaseResult(); }, resultCallback, errorCallback);
		}

		public static void ValidateIOSReceipt(ValidateIOSReceiptRequest request, Action<ValidateIOSReceiptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			PlayFabStandIn.Call(true, a => { PlayFabStandIn.Redeem(r => r.Payload == request.ReceiptData); return new ValidateIOSReceiptResult(); }, resultCallback, errorCallback);
		}

		public static void ValidateAmazonIAPReceipt(ValidateAmazonReceiptRequest request, Action<ValidateAmazonReceiptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			PlayFabStandIn.Call(true, a => { PlayFabStandIn.Redeem(r => r.TransactionId == request.ReceiptId); return new ValidateAmazonReceiptResult(); }, resultCallback, errorCallback);
		}

		/// <summary>Orders come only from PayForPurchase, which this server never starts, so no order can be confirmed.</summary>
		public static void ConfirmPurchase(ConfirmPurchaseRequest request, Action<ConfirmPurchaseResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			PlayFabStandIn.Call<ConfirmPurchaseResult>(true, a => { throw PlayFabStandIn.Fail(PlayFabErrorCode.InvalidParams, "No purchase order " + request.OrderId); }, resultCallback, errorCallback);
		}
	}
}
