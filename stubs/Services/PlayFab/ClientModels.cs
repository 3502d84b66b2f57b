// Stand-in for PlayFab's client request/result models (PlayFab.ClientModels), the fields the game reads and writes.
using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
	public enum UserDataPermission { Private, Public }

	public class LoginResult
	{
		public string PlayFabId;
		public string SessionTicket;
		public bool NewlyCreated;
	}

	public class LoginWithCustomIDRequest { public string TitleId; public string CustomId; public bool? CreateAccount; }
	public class LoginWithAndroidDeviceIDRequest { public string TitleId; public string AndroidDeviceId; public string OS; public string AndroidDevice; public bool? CreateAccount; }
	public class LoginWithFacebookRequest { public string TitleId; public string AccessToken; public bool? CreateAccount; }

	public class LinkFacebookAccountRequest { public string AccessToken; }
	public class LinkFacebookAccountResult { }
	public class LinkCustomIDRequest { public string CustomId; }
	public class LinkCustomIDResult { }
	public class LinkAndroidDeviceIDRequest { public string AndroidDeviceId; public string OS; public string AndroidDevice; public bool? ForceLink; }
	public class LinkAndroidDeviceIDResult { }

	public class GetAccountInfoRequest { }
	public class GetAccountInfoResult { public UserAccountInfo AccountInfo; }
	public class UserAccountInfo
	{
		public string PlayFabId;
		public DateTime Created;
		public UserCustomIdInfo CustomIdInfo;
	}
	public class UserCustomIdInfo { public string CustomId; }

	public class GetUserDataRequest { public List<string> Keys; }
	public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data; }
	public class UserDataRecord { public string Value; public DateTime LastUpdated; public UserDataPermission? Permission; }
	public class UpdateUserDataRequest { public Dictionary<string, string> Data; public UserDataPermission? Permission; }
	public class UpdateUserDataResult { }

	public class GetUserInventoryRequest { }
	public class GetUserInventoryResult { public List<ItemInstance> Inventory; public Dictionary<string, int> VirtualCurrency; }
	/// <summary>
	/// An item instance carries only its two ids here, whereas PlayFab's item instances also carry
	/// fields such as display name, catalog version, remaining uses and custom data.
	/// </summary>
	public class ItemInstance { public string ItemId; public string ItemInstanceId; }
	public class AddUserVirtualCurrencyRequest { public string VirtualCurrency; public int Amount; }
	public class SubtractUserVirtualCurrencyRequest { public string VirtualCurrency; public int Amount; }
	public class ModifyUserVirtualCurrencyResult { public string PlayFabId; public string VirtualCurrency; public int BalanceChange; public int Balance; }

	public class ExecuteCloudScriptRequest { public string FunctionName; public object FunctionParameter; public bool? GeneratePlayStreamEvent; }
	public class ExecuteCloudScriptResult
	{
		public string FunctionName;
		public object FunctionResult;
		public ScriptExecutionError Error;
		public List<LogStatement> Logs = new List<LogStatement>();
	}
	public class ScriptExecutionError
	{
		public string Error;
		public string Message;
		public override string ToString() { return Error + ": " + Message; }
	}
	public class LogStatement { public string Level; public string Message; }

	public class GetPlayerSegmentsRequest { }
	public class GetPlayerSegmentsResult { public List<GetSegmentResult> Segments; }
	public class GetSegmentResult { public string Name; }

	public class ValidateGooglePlayPurchaseRequest { public string ReceiptJson; public string Signature; public string CurrencyCode; public uint? PurchasePrice; }
	public class ValidateGooglePlayPurchaseResult { }
	public class ValidateIOSReceiptRequest { public string ReceiptData; public string CurrencyCode; public int PurchasePrice; }
	public class ValidateIOSReceiptResult { }
	public class ValidateAmazonReceiptRequest { public string ReceiptId; public string UserId; public string CurrencyCode; public int PurchasePrice; }
	public class ValidateAmazonReceiptResult { }

	public class PayForPurchaseResult { public string OrderId; }
	public class ConfirmPurchaseRequest { public string OrderId; }
	public class ConfirmPurchaseResult { public List<ItemInstance> Items = new List<ItemInstance>(); }
}
