/// <summary>
/// The Winter 2016 event greeting, shown once.
/// </summary>
public class WelcomeV218Popup : SimplePopup
{
	public WelcomeV218Popup() : base("Happy Holidays!", "Winter has come to the mine!\n\nFind festive blocks and\nseasonal treasures\nwhile they last!")
	{
		GameData.winter2016seen = true;
	}
}
