/// <summary>
/// The New Year 2017 event greeting, shown once.
/// </summary>
public class WelcomeV218_2Popup : SimplePopup
{
	public WelcomeV218_2Popup() : base("Happy New Year!", "Ring in the new year\nin the mine!\n\nFind festive blocks and\nseasonal treasures\nwhile they last!")
	{
		GameData.newyear2017seen = true;
	}
}
