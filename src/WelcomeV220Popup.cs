/// <summary>
/// Greeting for version 2.20 and its Heart Pickaxe, shown once.
/// </summary>
public class WelcomeV220Popup : SimplePopup
{
	public WelcomeV220Popup() : base("Version 2.20", "Meet the <color=#FF6088>Heart Pickaxe</color>!\n\nSpread some love\nin the mine.")
	{
		GameData.heartpick2017seen = true;
	}
}
