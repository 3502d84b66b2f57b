using UnityEngine;

public static class URLController
{
    public static void OpenURL(string url)
    {
        // Empty links (rows without a link) open nothing.
        if (string.IsNullOrEmpty(url)) return;
        Application.OpenURL(url);
    }
}
