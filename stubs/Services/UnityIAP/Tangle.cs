// Stand-in for the obfuscated store key classes Unity IAP generates into a game (GooglePlayTangle, AppleTangle): opaque placeholder bytes, no real key.
public class GooglePlayTangle
{
	public static byte[] Data() { return System.Text.Encoding.ASCII.GetBytes("PLACEHOLDER_GOOGLE_PLAY_TANGLE"); }
}

public class AppleTangle
{
	public static byte[] Data() { return System.Text.Encoding.ASCII.GetBytes("PLACEHOLDER_APPLE_TANGLE"); }
}
