/// <summary>
/// The Halloween 2016 event greeting, shown once.
/// </summary>
public class WelcomeV216Popup : SimplePopup
{
	public WelcomeV216Popup() : base("Happy Halloween!", "Spooky blocks and seasonal\ntreasures have appeared\nin the mine.\n\nCollect them while they last!")
	{
		GameData.spooky2016seen = true;
	}
}
