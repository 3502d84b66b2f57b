using System.Text;

/// <summary>
/// Text decoding for data that arrives as bytes.
/// </summary>
public static class TextController
{
    public static string GetUTF8String(byte[] bytes)
    {
        return Encoding.UTF8.GetString(bytes);
    }
}
