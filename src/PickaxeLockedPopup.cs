using UnityEngine;

/// <summary>
/// Card of a pickaxe not owned yet: where it is found, and for a purchasable one a button that
/// buys it with blocks (GameData.purchasePickaxeWithBlock). The Clay pickaxe tutorial points at
/// that button.
/// </summary>
public class PickaxeLockedPopup : PickaxePopup
{
	private bool purchasable;
	private LTRect rBreadcrumbContainer;

	public PickaxeLockedPopup(Pickaxe pickaxe, Texture2D image)
		: base(pickaxe, image, "<color=#B0B0B0>Locked</color>", JoinLines(PickaxeController.GetLockedInfo(pickaxe), PickaxeController.GetFlavorText(pickaxe)))
	{
		purchasable = PickaxeController.IsPurchasable(pick);
	}

	protected override void DrawButtons()
	{
		if (DrawButton(leftButton, "Close", buttonStyle, buttonTex))
		{
			popUpComplete = true;
		}
		if (!purchasable)
		{
			return;
		}

		BlockIndex block = PickaxeController.GetPurchaseBlock(pick);
		if (DrawCostButton(rightButton, "Unlock", block, PickaxeController.GetBlockCost(pick)))
		{
			if (GameData.purchasePickaxeWithBlock(pick, new Inventory.ItemCost(block, PickaxeController.GetBlockCost(pick))))
				popUpComplete = true;
			else
				PurchaseFailed(block);
		}

		//tutorial: first pickaxe purchase arrow
		if (pick == Pickaxe.Clay && ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled(BreadcrumbGUI.SpecialCrumbs.ClayPickaxe))
		{
			if (rBreadcrumbContainer == null)
			{
				rBreadcrumbContainer = new LTRect(BreadcrumbGUI.IndicatorRectFromBounds(rightButton.rect));
				BreadcrumbGUI.StartTween(rBreadcrumbContainer, 0.5f);
			}
			if (backgroundRect.alpha == 1f)
				GUI.DrawTexture(rBreadcrumbContainer.rect, BreadcrumbGUI.breadCrumbTexture);
		}
	}
}
