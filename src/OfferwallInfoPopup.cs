/// <summary>
/// Shown once after the first offerwall visit: explains how offer rewards arrive, and ends the
/// offerwall tutorial.
/// </summary>
public class OfferwallInfoPopup : SimplePopup
{
	public OfferwallInfoPopup() : base("Free Runic", "Runic from completed offers\nis credited automatically.\n\nSome offers take a few minutes\nto be confirmed, so check\nback a little later!")
	{
		GameData.DisableTutorial(Struts.TutorialType.Offerwall);
	}
}
