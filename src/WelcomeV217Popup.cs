/// <summary>
/// The Harvest 2016 event greeting, shown once.
/// </summary>
public class WelcomeV217Popup : SimplePopup
{
	public WelcomeV217Popup() : base("Harvest Festival!", "The harvest has come\nto the mine!\n\nFind seasonal blocks and\ntreasures while they last!")
	{
		GameData.harvest2016seen = true;
	}
}
