using UnityEngine;
using System;
using System.Collections.Generic;
 
/// <summary>
/// Bridges the game and the Kongregate page script: calls go out through ExternalEval and answers
/// come back as SendMessage calls on the object named "KongregateAPI".
/// </summary>
public class KongregateAPIBehaviour : MonoBehaviour {

    private static KongregateAPIBehaviour instance;
    private bool isGuest = false;
    private string userName = string.Empty;
    private int userId = 0;
    private string authToken = string.Empty;

    private bool isApiLoaded;

    public static bool IsApiLoaded
    {
        get
        {
            // Throws if read before Start has assigned instance.
            return instance.isApiLoaded;
        }
    }

    public static bool IsGuest
    {
        get
        {
            // The lookup only fires while no name is known and the user is not flagged as a guest;
            // the answer arrives later, so this read returns the old value.
            if (!instance.isGuest && string.IsNullOrEmpty(instance.userName))
            {
                instance.CallAPIFunction("kongregate.services.isGuest()", "SetIsGuest");
            }
            return instance.isGuest;
        }
    }

    public void SetIsGuest(object returnValue)
    {
        // Guests have their cached name cleared so Username asks again after a sign in.
        if (bool.TryParse(returnValue.ToString(), out isGuest))
        {
            if (isGuest)
            {
                userName = string.Empty;
            }
        }
    }

    public void SetIsGuest(bool returnValue)
    {
        isGuest = returnValue;
    }

    public string Username
    {
        get
        {
            if (string.IsNullOrEmpty(userName))
            {
                CallAPIFunction("kongregate.services.getUsername()", "SetUsername");
            }
            return userName;
        }
    }

    public void SetUsername(object returnValue)
    {
        userName = returnValue.ToString();
    }

    public static int UserId 
    {
        get 
        { 
            // Zero means unknown, so every read asks the page again until SetUserId stores a
            // non-zero id.
            if (instance.userId == 0)
            {
                instance.CallAPIFunction("kongregate.services.getUserId()", "SetUserId");
            }
            return instance.userId;
        }
    }

    private void SetUserId(object returnValue) 
    {
        if (int.TryParse(returnValue.ToString(), out userId))
        {
            // An id of zero marks a guest, so the cached name is dropped.
            if (userId == 0)
            {
                userName = string.Empty;
            }
        }
    }

    public static string GameToken
    {
        get
        {
            return instance.authToken;
        }
    }

    private void SetGameToken(object returnValue)
    {
        authToken = returnValue.ToString();
    }

    private Dictionary<int, string> itemDictionary = new Dictionary<int, string>();
    /// <summary>
    /// Each call gets one "id,identifier" pair from onUserItems; an id seen twice makes Add throw.
    /// </summary>
    private void SetUserItems(string returnValue)
    {
        int id;
        string[] item = returnValue.Split(',');
        int.TryParse(item[0], out id);
        itemDictionary.Add(id, item[1]);
        RedeemItem(id);
    }

    /// <summary>
    /// Called from this classes 'OnKongregateAPILoaded' function.
    /// Will automatically call a login for PlayFab.
    /// </summary>
    /// <param name="userInfo">User info.</param>
    private void UpdateUserInfoOnLogin(string userInfo)
    {
        // Expects "id,name,token", comma separated, from onKongregateInPageLogin, unlike the '|'
        // format used by OnKongregateAPILoaded.
        string[] userData = userInfo.Split(',');
        SetUserId(userData[0]);
        SetUsername(userData[1]);
        SetGameToken(userData[2]);
        SetIsGuest(false);
        // The save is reloaded for the account that just signed in before PlayFab authentication
        // starts.
        SaveSystem.Load();
        PFAuthController.PlayFabAuth(true);
    }

    /// <summary>
    ///  This is called during purchase flow and confirms with Kongregate the transaction.
    /// </summary>
    /// <param name="status">Status.</param>
    public void OnPurchaseFailed(string status)
    {
        PFRecieptValidation.kongregateVerify(status, false);
    }

    private void RedeemItem(int itemId)
    {
        // onUserUseItem is a page function, so on success it calls back OnRedeemItemSuccess with
        // the item id.
        instance.CallAPIFunction(string.Format("kongregate.mtx.useItemInstance({0}, onUserUseItem)", itemId));
    }

    /// <summary>
    /// When an item is used successfuly this will trigger PlayFab to
    /// verify the transaction.
    /// </summary>
    /// <param name="passedThroughItem">Passed through item.</param>
    private void OnRedeemItemSuccess(object passedThroughItem)
    {
        int id = 0;
        string item;

        // A missing or unparsable id is ignored; the entry stays in itemDictionary and is never
        // checked.
        try
        {
            id = Convert.ToInt32(passedThroughItem);
            itemDictionary.TryGetValue(id, out item);
            if (!String.IsNullOrEmpty(item))
            {
                PFRecieptValidation.kongregateVerify(item, true);
                itemDictionary.Remove(id);
            }
        } 
        catch
        {
        }
    }

    public static void ShowSignIn()
    {
        instance.CallAPIFunction(@"if(kongregate.services.isGuest()) kongregate.services.showSignInBox()");
    }

    /// <summary>
    /// Sends the initialized stat.
    /// </summary>
    public static void SendInitializedStat()
    {
        SubmitStat("initialized", 1);
    }

    /// <summary>
    /// Updates the all user stats.
    /// </summary>
    public static void UpdateAllUserStats()
    {
        if (GameData.totalPicks >= 1000000000)
        {
            // Sends whole billions only, e.g. 3,700,000,000 picks submits 3; below one billion
            // nothing is sent.
            long billionMultiplierToSend = (long)(GameData.totalPicks / 1000000000);
            SubmitStat("billions_picks", billionMultiplierToSend);
        }
        SubmitStat("prestige_number", PrestigeController.Level);
        SubmitStat("total_pps", (long)GameData.picksPS);
    }

    /// <summary>
    /// Submits the stat.
    /// </summary>
    /// <param name="statistic">Statistic.</param>
    /// <param name="value">Value.</param>
    public static void SubmitStat(string statistic, long value)
    {
        if (!IsGuest)
        {
            instance.CallAPIFunction(string.Format("kongregate.stats.submit('{0}', {1})", statistic, value));
        }
    }

    /// <summary>
    /// Invokes the shout box, also does validation for guest users.
    /// Generates the text for the shout box from PickCrafter.
    /// </summary>
    public static void Share()
    {
        if (IsGuest)
        {
            ShowSignIn();
        }
        else
        {
            string message = SocialEvent.shareCaption();
            // Escapes backslashes first, then quotes and line breaks, so the caption stays one
            // valid single-quoted JavaScript string.
            message = (message ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");

            instance.CallAPIFunction(string.Format("showShoutBox('{0}')", message));
        }
    }

    public static void InviteFriends()
    {
        if (IsGuest)
        {
            ShowSignIn();
        }
        else
        {
            instance.CallAPIFunction("inviteFriends()");
        }
    }

    public static void ShowOfferwall()
    {
        instance.CallAPIFunction("showOffers()");
    }

    public static void PurchaseItem(string item)
    {
        if (!IsGuest)
        {
            instance.CallAPIFunction(string.Format("purchaseItem('{0}')", item));
        }
        else
        {
            ShowSignIn();
            // Guests get the sign-in box and, after one second, a failed verification, which ends
            // the purchase flow in the game.
            ResourceManager.gameLogic.StartCoroutine(instance.delayVerify());
        }
    }

    /// <summary>
    /// During purchase flow this is an iterator to delay the IAP verification to PlayFab
    /// </summary>
    /// <returns>The verify.</returns>
    private System.Collections.IEnumerator delayVerify()
    {
        yield return new WaitForSeconds(1);
        PFRecieptValidation.kongregateVerify(string.Empty, false);
    }

    /// <summary>
    /// This is our wrapper function that will surround an ExternalEval for
    /// Kongregate
    /// </summary>
    /// <param name="functionCall">Function call.</param>
    private void CallAPIFunction(string functionCall)
    {
        CallAPIFunction(functionCall, null);
    }

    private void CallAPIFunction(string functionCall, string callback)
    {
        // Every call is silently dropped until OnKongregateAPILoaded sets isApiLoaded, including
        // the lazy lookups in the getters.
        if (isApiLoaded)
        {
            if (string.IsNullOrEmpty(callback))
            {
                Application.ExternalEval(functionCall);
            } else
            {
                // The result is converted with String() because SendMessage only carries a string,
                // which is why the setters parse object.ToString().
                Application.ExternalEval(string.Format(@"
					var value = {0};
					SendUnityMessage('{1}', String(value));
				", functionCall, callback));
            }
        }
    }

    /// <summary>
    /// Console log for Kongregate API Messages.
    /// </summary>
    /// <param name="message">Message.</param>
    public void LogMessage(string message)
    {
    }

    /// <summary>
    /// This is our first subscriber to Kongregate API.
    /// As this is WebGL, this becomes the pseudo Start method
    /// for this behaviour.
    /// </summary>
    /// <param name="userInfo">User info.</param>
    private void OnKongregateAPILoaded(string userInfo)
    {
        // Stats are pushed on load, on prestige, on picks-per-second changes, and every 60 seconds
        // after a first 120-second wait.
        SaveSystem.LoadCompletedEvent += UpdateAllUserStats;
        PrestigeController.PrestigeEvent += UpdateAllUserStats;
        GameData.PPSChangeEvent += UpdateAllUserStats;
        InvokeRepeating("UpdateAllUserStats", 120, 60);

        string[] UserInfoParams = userInfo.Split('|');

        // Expects "id|name|token"; a non-numeric id makes int.Parse throw before the API is marked
        // loaded.
        int kongregateId = int.Parse(UserInfoParams[0]);
        string kongregateUsername = UserInfoParams[1];
        string kongregateToken = UserInfoParams[2];

        if (kongregateId == 0)
        {
            SetIsGuest(true);
        }
        else 
        {
            SetUserId(UserInfoParams[0]);
            SetUsername(kongregateUsername);
            SetIsGuest(false);
            authToken = kongregateToken;
        }

        // Set before the calls below so SendInitializedStat and setLoginListener actually reach
        // the page.
        isApiLoaded = true;

        SaveSystem.Load();
        SendInitializedStat();
        CallAPIFunction(string.Format("setLoginListener()"));
    }

    void Start() {
        if (instance == null) 
        {
            // First time through, this is the only one of these behaviours
            instance = this;
        }
        else if (instance != this)
        {
            // A previous instance has already 'notified' to Unity that it wants to live on
            // So we have to destroy ourselves.
            Destroy(gameObject);
            // The duplicate stops here so it never renames itself or injects the script a second
            // time.
            return;
        }

        // Flag to not destroy us on level change
        // This is for Unity's native scene management
        DontDestroyOnLoad(gameObject);

        // Rename so the message to JavaScript will be unique
        name = "KongregateAPI";
        // The page functions are defined before initAPI so they exist when the API answers;
        // without kongregateUnitySupport nothing loads and every call stays dropped.
        Application.ExternalEval(@"
            var kongregateObject = '" + name + @"';

			function onKongregateInPageLogin(event)
			{
				var userInfo = '';
				userInfo += kongregate.services.getUserId() + ',';
				userInfo += kongregate.services.getUsername() + ',';
				userInfo += kongregate.services.getGameAuthToken();

				SendUnityMessage('UpdateUserInfoOnLogin', userInfo);
			}

			function showShoutBox(message){
				kongregate.services.showShoutBox(message);
			}

			function inviteFriends(){
				kongregate.services.showInvitationBox({content: 'Come try out PickCrafter!'});
			}

			function showOffers(){
				kongregate.mtx.showKredPurchaseDialog('offers');
			}

			function setLoginListener()
			{
				kongregate.services.addEventListener('login', onKongregateInPageLogin);
			}

			function getUserItems()
			{
				kongregate.mtx.requestUserItemList(null, onUserItems);
			}

			function onUserUseItem(result)
			{
				if (result.success)
				{
					SendUnityMessage('OnRedeemItemSuccess', result.id);
				}
			}

			function onUserItems(result)
			{
				if (result.success)
				{
					var items = '';
					for (var i = 0; i < result.data.length; i++)
					{
						items = '';
						items += result.data[i].id+','+result.data[i].identifier;
						SendUnityMessage('SetUserItems', items);
					}
				}
			}
			function purchaseItem(item)
			{
				kongregate.mtx.purchaseItems([item], onPurchaseResult);
				Log('Purchase sent...');				
			}
			function onPurchaseResult(result)
			{
				if (result.success)
				{
					Log('Purchase complete...');
					getUserItems();
				} else
				{
					Log('Purchase failed...');
					retryPurchase();
				}
			}

			function retryPurchase()
			{
				SendUnityMessage('OnPurchaseFailed', '');
			}

			// Utility function to send data back to Unity
			function SendUnityMessage(functionName, message)
			{
				Log('Calling to: ' + functionName);
				var unity = kongregateUnitySupport.getUnityObject();
				unity.SendMessage(kongregateObject, functionName, message);
			}
			function Log(message)
			{
				var unity = kongregateUnitySupport.getUnityObject();
				unity.SendMessage(kongregateObject, 'LogMessage', '[Kongregate] ' + message);
			}

			if(typeof(kongregateUnitySupport) != 'undefined')
			{
  				kongregateUnitySupport.initAPI(kongregateObject, 'OnKongregateAPILoaded');
  			};
		");
    }
}
