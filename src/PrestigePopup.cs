/// <summary>
/// Confirms a prestige: the blocks turn into Runic, biomes lock again and the prestige level
/// rises, which strengthens taps and lets pickaxes level further. At the top level it only says so.
/// </summary>
public class PrestigePopup : ChoicePopup
{
	private bool canPrestige;

	public PrestigePopup()
	{
		int level = PrestigeController.Level;
		canPrestige = level < PrestigeController.MaxLevel;
		if (canPrestige)
		{
			Setup("Prestige to Level " + (level + 1),
			      "Return to the Plain biome with\nstronger taps. Your blocks become\n<color=#D732E3>" + PrestigeController.GetRunicTotalOfInventory() + " Runic</color> and biomes lock again.\n\n"
			      + "Pickaxes can then be upgraded\nto level " + (level + 2) + ".",
			      "Prestige", "Cancel");
			popupJingle = ResourceManager.AudioLabel.DetailPopup;
		}
		else
		{
			Setup("Max Prestige", "You have reached the\nhighest prestige level.", "Okay");
		}
	}

	protected override void FirstPressed()
	{
		if (canPrestige)
		{
			PrestigeController.ExecutePrestige();
		}
		popUpComplete = true;
	}
}
