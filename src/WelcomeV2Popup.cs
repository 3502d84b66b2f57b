/// <summary>
/// Welcome to version 2 for players updating a 1.18 save (the 20 Runic are granted by the caller).
/// </summary>
public class WelcomeV2Popup : SimplePopup
{
	public WelcomeV2Popup() : base("Welcome to version 2!", "New biomes, pickaxes, gear\nand treasures await.\n\nEnjoy <color=#D732E3>20 Runic</color> on us\nfor playing since the start!")
	{
	}
}
