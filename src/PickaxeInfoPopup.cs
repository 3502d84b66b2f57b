/*
 * Builds the stats and info texts in static helpers before the base constructor runs, then fixes
 * one upgrade state. DrawButtons draws the equip button and one right-hand control for that state.
 * The texts and the state are computed once, so they do not change while the popup stays open.
 */
using UnityEngine;

/// <summary>
/// Info card of an owned pickaxe: level, strength and crit, its texts from PickaxeController.
/// Left button switches to it; right button upgrades it with blocks, or opens the prestige
/// prompt when its level waits on the prestige level.
/// </summary>
public class PickaxeInfoPopup : PickaxePopup
{
	private enum UpgradeState { Upgradable, MaxLevel, NeedsPrestige, NeedsCorePickaxe, None }
	private UpgradeState upgradeState;

	public PickaxeInfoPopup(Pickaxe pickaxe) : base(pickaxe, PickaxeController.GetPickaxeTexture(pickaxe), StatsText(pickaxe), InfoText(pickaxe))
	{
		// Checks run in order and the first match wins. A pickaxe at level 10 that cannot be
		// upgraded now needs a prestige when the prestige level is 8, but a core pickaxe upgrade
		// when it is 12.
		if (!PickaxeController.IsAnUpgradablePickaxe(pick))
			upgradeState = UpgradeState.None;
		else if (PickaxeController.IsMaxLevel(pick))
			upgradeState = UpgradeState.MaxLevel;
		else if (PickaxeController.IsUpgradableNow(pick))
			upgradeState = UpgradeState.Upgradable;
		else if (PrestigeController.Level < PickaxeController.GetLevel(pick))
			upgradeState = UpgradeState.NeedsPrestige;
		else
			upgradeState = UpgradeState.NeedsCorePickaxe;
	}

	private static string StatsText(Pickaxe pickaxe)
	{
		string str, crit;
		PickaxeController.GetStrAndCritStrings(pickaxe, out str, out crit);
		return "Level " + PickaxeController.GetLevel(pickaxe) + "\nStr " + str + "   Crit " + crit;
	}

	private static string InfoText(Pickaxe pickaxe)
	{
		// next stays null unless the pickaxe can be upgraded right now.
		string next = null;
		if (PickaxeController.IsUpgradableNow(pickaxe))
		{
			string str, crit;
			PickaxeController.GetNextLvlStrAndCritStrings(pickaxe, out str, out crit);
			next = "Next level: Str " + str + "   Crit " + crit;
		}
		string designer = PickaxeController.GetDesignerName(pickaxe);
		return JoinLines(PickaxeController.GetFlavorText(pickaxe),
		                 PickaxeController.GetPassivePowerText(pickaxe),
		                 PickaxeController.GetPickaxePowerText(pickaxe),
		                 PickaxeController.GetVanityInfo(pickaxe),
		                 next,
		                 string.IsNullOrEmpty(designer) ? null : "Designed by " + designer);
	}

	protected override void DrawButtons()
	{
		bool active = PickaxeController.ActivePickaxe == pick;
		// On the active pickaxe the button reads "Equipped" and a press does nothing.
		if (DrawButton(leftButton, active ? "Equipped" : "Use", buttonStyle, buttonTex) && !active)
		{
			PickaxeGO_Controller.setActivePickaxe(pick, true);
			ResourceManager.mainGUI.returnToDefaultGUI();
			popUpComplete = true;
		}

		// UpgradeState.None has no case, so no right-hand control is drawn for it.
		switch (upgradeState)
		{
		case UpgradeState.Upgradable:
			BlockIndex block = PickaxeController.GetPurchaseBlock(pick);
			if (DrawCostButton(rightButton, "Upgrade", block, PickaxeController.GetBlockCost(pick)))
			{
				// On failure the popup stays open and PurchaseFailed is given the cost block.
				if (GameData.upgradePickaxeWithBlock(pick))
					popUpComplete = true;
				else
					PurchaseFailed(block);
			}
			break;
		case UpgradeState.NeedsPrestige:
			if (DrawButton(rightButton, "Prestige", buttonStyle, buttonTex))
			{
				ResourceManager.PopupViewController.ShowPopup(new PrestigePopup(), true);
				popUpComplete = true;
			}
			break;
		case UpgradeState.MaxLevel:
			GUI.Label(rightButton.rect, "Max Level", buttonStyle);
			break;
		case UpgradeState.NeedsCorePickaxe:
			GUI.Label(rightButton.rect, "Upgrade a core\npickaxe first", buttonStyle);
			break;
		}
	}
}
