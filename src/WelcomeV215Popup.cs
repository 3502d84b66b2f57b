/// <summary>
/// Welcome back after updating from 2.13 or 2.14.
/// </summary>
public class WelcomeV215Popup : SimplePopup
{
	public WelcomeV215Popup() : base("Updated!", "Welcome back, miner!\n\nThis update brings improvements\nand fixes all around the mine.")
	{
	}
}
