/// <summary>
/// Digests that guard saved values against editing.
/// </summary>
public static class SecurityController
{
    /// <summary>
    /// SHA-256 of the UTF-8 text as lowercase hex; the same text always gives the same digest.
    /// </summary>
    public static string SHAEncrypt(string text)
    {
        return Fentetix.Encryption.GenerateSHA256HashFromSalt(text);
    }
}
