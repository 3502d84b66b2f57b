/// <summary>
/// Holds endpoint templates, header names, form and response field names and fixed values for the
/// service requests, plus helpers for the request timestamp and for reading a status code from an
/// HTTP status line. Only AmpCodePath honours the base-URL override; the other paths always use the
/// built-in prefix.
/// </summary>
public static class AmpApi {
	// api paths
	const string apiPathPrefix =				"https://codes-service.example";
	// The AMP_API_URL environment variable, when set, replaces the base URL (e.g. a local codes service).
	static string apiBase { get { return System.Environment.GetEnvironmentVariable("AMP_API_URL") ?? apiPathPrefix; } }
	/// <summary>
	/// string.Format fills these placeholders in the order project, player GUID, code.
	/// </summary>
	const string _ampCodesPath =				"/api/redemptions/?project={0}&player_guid={1}&code={2}";
	const string _versionCheckPath =			"/api/version_check/?version={0}&player_guid={1}&project={2}&platform={3}";
	const string _receiptValidatePath =			"/api/iap_validation/";
	const string _receiptStatusPath =			"/api/purchase_status/?player_guid={0}&project={1}";

	/// <summary>
	/// The empty private setters have no effect; each getter rebuilds the full string on every
	/// read.
	/// </summary>
	public static string AmpCodePath {
		get { return (apiBase + _ampCodesPath); }
		private set { }
	}
	public static string VersionCheckPath {
		get { return (apiPathPrefix + _versionCheckPath); }
		private set { }
	}
	public static string ReceiptValidatePath {
		get { return (apiPathPrefix + _receiptValidatePath); }
		private set { }
	}
	public static string ReceiptStatusPath {
		get { return (apiPathPrefix + _receiptStatusPath); }
		private set { }
	}


	//Headers
	public const string HEADER_TIME =			"X-FENTETIX-TIME";
	/// <summary>
	/// Carries the request signature on the way out and the response signature on the way back.
	/// </summary>
	public const string HEADER_AUTH =			"X-FENTETIX-AUTHENTICATION";
	/// <summary>
	/// Its value is looked up in the error-code table when a redemption request fails.
	/// </summary>
	public const string HEADER_ERROR =			"X-FENTETIX-ERROR";

	//Forms
	public const string FORM_PROJ =				"project";
	public const string FORM_PLATFORM =			"platform";
	public const string FORM_VERSION =			"version";
	public const string FORM_PLAYER =			"player_guid";
	public const string FORM_PRODUCT =			"product_id";
	public const string FORM_PACKAGE_NAME =		"package_name";
	public const string FORM_PURCHASE =			"purchase_id";

	//Response
	public const string AMP_CODE =				"code";
	public const string AMP_ITEM =				"item";
	public const string IAP_STATUS =			"purchase_status";
	public const string IAP_PRODUCT_ID =		"product_id";
	public const string IAP_STATUS_PENDING =	"pending";
    public const string IAP_STATUS_FAILED =		"failed";
    public const string IAP_STATUS_PASS =       "pass_through";
	public const string IAP_STATUS_VERIFIED =	"verified";

	// other
	public const string PROJECT_NAME =			"pickcrafter";
	public const string PLATFORM =				"android";

	/// <summary>
	/// Unix time from UnbiasedTime as a decimal string, the same value sent in the time header and
	/// fed into both hashes.
	/// </summary>
	public static string GetTimestamp() {
		return System.Convert.ToString(Fentetix.Common.ToUnixTime(UnbiasedTime.Instance.UtcNow()));
	}

    /// <summary>
    /// Returns the first run of three digits in the line, or 0 when there is none. For HTTP/1.1 404
    /// Not Found the version digits are split by a dot, so 404 is matched.
    /// </summary>
    public static int parseResponseCode(string statusLine){
	
        int code = 0;
		const string RESPONSE_CODE_MATCH = "\\d\\d\\d"; //Matches \d\d\d -> any 3 numbers in the string
        System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(RESPONSE_CODE_MATCH);
        System.Text.RegularExpressions.Match match = re.Match(statusLine);
        if (match.Success) {
            int.TryParse(match.Value, out code);

        } 
    
        return code;
    }
}
