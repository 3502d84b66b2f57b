using UnityEngine;

public static class PlatformController
{
    /// <summary>
    /// The device's own id, used as the PlayFab device login and the ad user id.
    /// </summary>
    public static string DeviceID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }
}
