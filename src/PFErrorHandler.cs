/*
 * Shared PlayFab error helpers. They treat expired-token, not-authenticated and invalid-session
 * errors as auth errors and can trigger one re-authentication for them.
 */
using System;
using PlayFab;
using PlayFab.ClientModels;

public static class PFErrorHandler
{
    /// <summary>
    /// Retries only when isRetry is false, so a caller that passes true on its second attempt gets
    /// at most one re-authentication.
    /// </summary>
    public static void OnPlayFabError_withAuthRetry(PlayFabError pError, System.Action callback, bool isRetry) {
        if (IsKnownAuthError(pError) && !isRetry) {
            PFAuthController.AuthRetryWithCallback(callback);
        }
    }

    public static void LogFullErrorToConsole(PlayFabError err) {
    }

    public static bool IsKnownAuthError(PlayFabError pError) {
        return pError.Error == PlayFabErrorCode.ExpiredAuthToken || pError.Error == PlayFabErrorCode.NotAuthenticated || pError.Error == PlayFabErrorCode.InvalidSessionTicket;
    }

    public static void LogCloudScriptResult(ExecuteCloudScriptResult result) {
        if (result.Logs.Count > 0)
        {
            foreach (LogStatement log in result.Logs)
            {
            }
        }
    }
}
