/// <summary>
/// One-time hint (after the second biome and two chests) that AMP codes can be redeemed; Enter
/// Code opens the code entry.
/// </summary>
public class AMPPopup : ChoicePopup
{
	public AMPPopup()
	{
		Setup("AMP Codes", "Got an AMP code?\n\nRedeem it for\nfree rewards!", "Enter Code", "Later");
	}

	protected override void FirstPressed()
	{
		ResourceManager.PopupViewController.ShowPopup(new RedeemCodePopup(), true);
		popUpComplete = true;
	}
}
