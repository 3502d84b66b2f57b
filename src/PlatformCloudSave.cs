using UnityEngine;

/// <summary>
/// The platform's own cloud save (the signed-in games service), checked for an older game when a
/// new player has nothing on the game server.
/// </summary>
public static class PlatformCloudSave
{
    /// <summary>
    /// Called after login when the game server had no save for a young game. Needs a signed-in
    /// platform user; this platform offers no saved games, so the check ends there.
    /// </summary>
    public static void CheckPlatformCloud()
    {
        if (!Social.localUser.authenticated)
        {
            Debug.Log("PlatformCloudSave: no signed-in platform user, skipped");
            return;
        }
        Debug.Log("PlatformCloudSave: no platform saved games for " + Social.localUser.id);
    }

    /// <summary>
    /// The hidden code's saved-games picker: tells the player what this platform offers.
    /// </summary>
    public static void DownloadPopup()
    {
        string message = Social.localUser.authenticated ? "No platform cloud\nsaves were found." : "Sign in to the games\nservice to use\nplatform cloud saves.";
        ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Cloud Save", message), false);
    }
}
