/*
 * Offers to unlock one biome for its block cost, and for four biomes it also grants an ability as
 * a reward. The constructor looks up the cost and reward and lays out the rects. It also
 * subscribes UpdateData to block changes, so the price text and its color follow the inventory;
 * Cleanup removes that subscription. DrawView draws the popup, closes it on a tap outside and
 * handles the unlock button. A successful spend unlocks the biome and the reward, then closes the
 * popup. A failed tap plays an error sound and shakes the price group through buttonShake and
 * shakeComplete.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BiomePopup : PopupView
{
	//data
	private Struts.Biomes biome;
	private Ability biomeReward;
	/// <summary>
	/// Selects the reward icon and the width of the reward row: 0 for Desert, 1 for Snow, 2 for
	/// Cave and 3 for Nether.
	/// </summary>
	private int abilityIndex;	//air control flag
	
	//geometry
	private LTRect backgroundRect;
	private LTRect titleRect;
	private LTRect rewardsTextRect;
	private LTRect unlockButton;
	private LTRect unlockBlock;
	private LTRect blockQuantityRect;
	private LTRect blockQuantityRect_B;
	private LTRect itemTitleRect;
	private LTRect itemTitleRect_B;
	private LTRect itemRect;
	private LTRect rBreadcrumbContainer;
	
	//visuals
	private string title;
	private string rewardText;
	private string itemName;
	private string itemQuantity;
	
	/// <summary>
	/// Cost of the unlock: currencyBlock names the block type spent and cost is the amount.
	/// </summary>
	private Inventory.ItemCost iCost;
	
	private bool isUnlockable;
	
	//style
	private GUIStyle titleStyle;
	private GUIStyle rewardStyle;
	private GUIStyle itemTitleStyle;
	private GUIStyle itemQuantityStyle;
	private GUIStyle itemQuantityStyle_B;
	
	//textures
	private Texture2D buttonTex;
	private Texture2D itemTex;
	private Texture2D blockTex;
	
	//shake rect
	private List<LTRect> shakeableRects;
	/// <summary>
	/// Set by buttonShake and cleared by shakeComplete after 0.2 s, so repeated failed taps do not
	/// stack new tweens on rects that are still moving.
	/// </summary>
	private bool isShaking;
	/// <summary>
	/// Counts failed unlock taps; on the fifth, a FlybyPopup for the currency block opens and the
	/// count goes back to zero.
	/// </summary>
	private int errorCount = 0;

	//constructor
	public BiomePopup(Struts.Biomes targetBiome)
	{
		//inits
		biome = targetBiome;
		
		switch (biome)
		{
			case Struts.Biomes.Desert:
				iCost = GameBalance.gameBalance.BiomeCost[biome];
				biomeReward = PlayerController.Potion;
				abilityIndex = 0;
				
				#region Desert Biome tutorial cleanup
				//tutorial: done with biome special crumbs info
				if (ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled(BreadcrumbGUI.SpecialCrumbs.BiomeDesert))
				{
					ResourceManager.breadcrumbGUI.ClearSpecialCrumb(BreadcrumbGUI.SpecialCrumbs.BiomeDesert);
				}
				#endregion
			break;
			case Struts.Biomes.Snow:
				iCost = GameBalance.gameBalance.BiomeCost[biome];
				biomeReward = PlayerController.EnchantSpell;
				abilityIndex = 1;
			break;
			case Struts.Biomes.Cave:
				iCost = GameBalance.gameBalance.BiomeCost[biome];
				biomeReward = PlayerController.TNT;
				abilityIndex = 2;
			break;
			case Struts.Biomes.Nether:
				iCost = GameBalance.gameBalance.BiomeCost[biome];
				biomeReward = PlayerController.Drill;
				abilityIndex = 3;
			break;
			// Mesa, Jungle, Ocean and Moon only set a cost, so biomeReward stays null and no
			// reward section is drawn.
			case Struts.Biomes.Mesa:
				iCost = GameBalance.gameBalance.BiomeCost[biome];
				break;
			case Struts.Biomes.Jungle:
				iCost = GameBalance.gameBalance.BiomeCost[biome];
				break;
			case Struts.Biomes.Ocean:
				iCost = GameBalance.gameBalance.BiomeCost[biome];
				break;
			case Struts.Biomes.Moon:
				iCost = GameBalance.gameBalance.BiomeCost[biome];
				break;
			default:
			break;
		}
		
		//make sure not to give away free abilities
		if (biomeReward != null && biomeReward.IsUnlocked ())
		{
			// An ability the player already has is not offered as a reward, so the unlock button
			// never grants it a second time.
			biomeReward = null;
			abilityIndex = 0;	//in case numbers change...
		}
		
		//geometry
		blockTex = ResourceManager.GetBlockInventoryTexture(iCost.currencyBlock);
		float bckgrndHeight = mainGUI.MainGUIArea.height * 0.35f;
		Vector2 bckgrndSize = new Vector2(mainGUI.MainGUIArea.width * 0.8f,bckgrndHeight);
		// Centered horizontally on the screen but vertically within the main GUI area's height.
		backgroundRect = new LTRect((Screen.width - bckgrndSize.x) * 0.5f,(mainGUI.MainGUIArea.height - bckgrndSize.y) * 0.5f,bckgrndSize.x, bckgrndSize.y,0);
		float paddingY = backgroundRect.height * 0.05f;
		titleRect = new LTRect( backgroundRect.x + paddingY, backgroundRect.y + paddingY, backgroundRect.width - (paddingY * 2f),backgroundRect.height * 0.15f,0);
		float widthUnlock = backgroundRect.width * 0.45f;
		unlockButton = new LTRect( backgroundRect.x + (backgroundRect.width - widthUnlock) * 0.5f,titleRect.rect.yMax + paddingY, widthUnlock,backgroundRect.height * 0.35f,0);
		blockQuantityRect = new LTRect(unlockButton.x, unlockButton.rect.y + unlockButton.height * 0.14f,unlockButton.width,unlockButton.height * 0.25f,0);
		// The block icon is a square of 48% of the button height, placed near the button's center
		// just below the price text.
		unlockBlock = new LTRect(unlockButton.x + (unlockButton.width * 0.5f) - (unlockButton.height * 0.28f), blockQuantityRect.rect.yMax + unlockButton.height * 0.008f,unlockButton.height * 0.48f,unlockButton.height * 0.48f,0);
		rewardsTextRect = new LTRect(backgroundRect.x, unlockButton.rect.yMax + paddingY,backgroundRect.width, backgroundRect.height * 0.06f,0);

		float widthItem = backgroundRect.width * 0.7f;
		// Reward row width is 70% of the background for index 0, 65% for 1, and 36% for 2 and 3.
		// The icon is a square of the row's height, and the name fills the rest after a gap of 4%
		// of the background width.
		if (abilityIndex == 1)
			widthItem = backgroundRect.width * 0.65f;
		else if (abilityIndex > 1)
			widthItem = backgroundRect.width * 0.36f;
		
		Rect itemRectTemp = new Rect(backgroundRect.x + (backgroundRect.width - widthItem) * 0.5f,rewardsTextRect.rect.yMax + paddingY,widthItem,backgroundRect.height * 0.16f);
		itemRect = new LTRect(itemRectTemp.x,itemRectTemp.y,itemRectTemp.height,itemRectTemp.height,0);
		itemTitleRect = new LTRect(itemRect.rect.xMax + backgroundRect.width * 0.04f,itemRectTemp.y,itemRectTemp.width - itemRect.width - backgroundRect.width * 0.04f,itemRectTemp.height,0);
		if (biomeReward == null)
		{
			// Without a reward the background shrinks from 35% to 25% of the GUI height. The other
			// rects keep their positions, and the reward rows below the button are not drawn.
			bckgrndHeight = mainGUI.MainGUIArea.height * 0.25f;
			backgroundRect.height = bckgrndHeight;
		}
		// Called after any height change, so the tap-outside area matches the background that is
		// actually drawn.
		CalcOutsideRects(backgroundRect.rect);
		
		//shadowish
		float dropShadowSize = mainGUI.MainGUIArea.height * 0.002f;
		// Shadow copies are offset by 0.2% of the GUI height and drawn first in black, under the
		// white text.
		itemTitleRect_B = new LTRect(itemTitleRect.x + dropShadowSize,itemTitleRect.y + dropShadowSize,itemTitleRect.width,itemTitleRect.height,0);
		blockQuantityRect_B = new LTRect(blockQuantityRect.x + dropShadowSize, blockQuantityRect.y + dropShadowSize,blockQuantityRect.width,blockQuantityRect.height,0);
		
		//shake group
		shakeableRects = new List<LTRect>() { unlockButton, blockQuantityRect,blockQuantityRect_B, unlockBlock };
		
		//string format
		title = "Unlock " + Translation.GetLocString(biome) + " Biome";
		
		titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
		titleStyle.alignment = TextAnchor.MiddleCenter;
		titleStyle.fontSize = GUIUtil.FontSizeCalc (titleStyle, title, new Vector2 (titleRect.width, titleRect.height));
		itemQuantityStyle = new GUIStyle(titleStyle);
		itemQuantityStyle_B = new GUIStyle(itemQuantityStyle);
		itemQuantityStyle_B.normal.textColor = Color.black;
		
		if (biomeReward != null)
		{
			rewardText = "Reward:";
			itemName = biomeReward.AbilityName;
			// Index 3 loads the texture named drill1 instead of its number.
			string abilityIndexStr = (abilityIndex == 3 ? "drill1" : abilityIndex.ToString ());
			itemTex = Resources.Load ("Textures/GUI/ability-"+abilityIndexStr) as Texture2D;
			rewardStyle = new GUIStyle(titleStyle);
			rewardStyle.fontSize = GUIUtil.FontSizeCalc (rewardStyle, rewardText, new Vector2 (rewardsTextRect.width,rewardsTextRect.height));
			itemTitleStyle = new GUIStyle(titleStyle);
			itemTitleStyle.alignment = TextAnchor.MiddleLeft;
			itemTitleStyle.fontSize = GUIUtil.FontSizeCalc(itemTitleStyle,itemName,new Vector2(itemTitleRect.width,itemTitleRect.height * 0.65f));
		}
		
		buttonTex = ResourceManager.smallButtonTexture;
		popupJingle = ResourceManager.AudioLabel.DetailPopup;
		
		animationRects = new LTRect[]
		{
			backgroundRect,
			titleRect,
			rewardsTextRect,
			unlockButton,
			unlockBlock,
			itemTitleRect,
			itemRect,
			blockQuantityRect,
			itemTitleRect_B,
			blockQuantityRect_B
		};
		// Taken from the background height after any shrink.
		animationDistance = backgroundRect.height * 0.1f;
		
		UpdateData ();
		// Keeps the price text current while the popup is open; Cleanup must run to remove this
		// handler.
		ResourceManager.BlockLevelManager.BlockChange += UpdateData;
	}
	public override void Cleanup ()
	{
		ResourceManager.BlockLevelManager.BlockChange -= UpdateData;
	}
	public void UpdateData()
	{
		// Example: with 40 blocks against a cost of 100, the text reads 40/100 in dark red and the
		// button is locked. With 150 blocks it reads 100 in white.
		int currencyHas = GameData.activeBlockInventory[(int)iCost.currencyBlock];
		isUnlockable = currencyHas >= iCost.cost;
		itemQuantity = (isUnlockable ? iCost.cost.ToString() : currencyHas.ToString() + "/" + iCost.cost.ToString());
		itemQuantityStyle.fontSize = GUIUtil.FontSizeCalc(itemQuantityStyle, itemQuantity, new Vector2(blockQuantityRect.width * 0.85f, blockQuantityRect.height));
		itemQuantityStyle_B.fontSize = itemQuantityStyle.fontSize;
		itemQuantityStyle.normal.textColor = (isUnlockable ? Color.white : ResourceManager.darkred);
	}
	/// <summary>
	/// A tap outside closes the popup only once the background alpha is above 0.7.
	/// </summary>
	public override void DrawView ()
	{
		//useful for overlay GUIs that underlay the main gui
		if (ButtonOutsideRects () && backgroundRect.alpha > 0.7f)
			popUpComplete = true;

		GUI.DrawTexture(backgroundRect.rect,ResourceManager.black95Pixel);
		GUI.Box (backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);
		GUI.Label (titleRect.rect, title, titleStyle);
		GUI.DrawTexture(unlockButton.rect,buttonTex);
		GUI.DrawTexture(unlockBlock.rect,blockTex);
		GUI.Label(blockQuantityRect_B.rect,itemQuantity,itemQuantityStyle_B);
		GUI.Label(blockQuantityRect.rect,itemQuantity,itemQuantityStyle);

		
		//popup background and text
		if (biomeReward != null)
		{
			GUI.Label(rewardsTextRect.rect,rewardText,rewardStyle);
			GUI.DrawTexture(itemRect.rect,itemTex);
			GUI.Label(itemTitleRect.rect,itemName,itemTitleStyle);
		}
			
		//tutorial: first purchase quest arrow//
		if (biome == Struts.Biomes.Desert && ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled(BreadcrumbGUI.SpecialCrumbs.BiomeUnlock))
		{
			// The arrow rect is built and its tween started once, on the first frame the tutorial
			// crumb is active. It is drawn only while the background alpha is exactly 1.
			if (rBreadcrumbContainer == null)
			{
				rBreadcrumbContainer = new LTRect(BreadcrumbGUI.IndicatorRectFromBounds(unlockButton.rect));
				
				BreadcrumbGUI.StartTween(rBreadcrumbContainer,0.5f);
			}
			
			if (backgroundRect.alpha == 1f)
				GUI.DrawTexture(rBreadcrumbContainer.rect,BreadcrumbGUI.breadCrumbTexture);
		}
		
		if(GUI.Button(unlockButton.rect,GUIContent.none,GUIStyle.none))
		{
			// isUnlockable is checked first, so a spend is only attempted when the cached count
			// covers the cost. A spend that fails also falls through to the error branch.
			if (isUnlockable && GameData.AttemptToSpendCurrency(iCost, Struts.ItemType.BiomeUnlock.ToString()))
			{
				GameData.biomesUnlocked[(int) biome] = true;
				
				// Checked again because the reward may have become unlocked after the constructor
				// ran.
				if (biomeReward != null && !biomeReward.IsUnlocked ())
				{
					biomeReward.UnlockAbility();
				}
				
				//tutorial: earned the eun item! continue the quest...
				if (biome == Struts.Biomes.Desert)
				{
					// The Desert unlock finishes the biome tutorial: it disables the tutorial,
					// clears its crumb, releases the tutorial lock and logs completion.
					GameData.DisableTutorial(Struts.TutorialType.Biome);
					
					ResourceManager.breadcrumbGUI.ClearSpecialCrumb(BreadcrumbGUI.SpecialCrumbs.BiomeUnlock);
					ResourceManager.TutorialController.ReleaseTutorialLock();

					AppEventsLogger.LogTutorial(Struts.TutorialType.Biome,true);
				}
				
				ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.BiomeUnlock);
				Achievements.EventBiomeUnlock(biome);
				AppEventsLogger.LogBiomeUnlock(biome, PrestigeController.GetRunicTotalOfInventory());
				// Saving and the switch to the new active biome come after all the unlock flags
				// are set.
				PFCloudSave.AttemptSave(false);
				GameData.setActiveBiomeWithEffect(biome, 0.50f);

				popUpComplete = true;
			}
			else
			{
				errorCount++;
				if (errorCount >= 5)
				{
					errorCount = 0;
					ResourceManager.PopupViewController.ShowPopup( new FlybyPopup(iCost.currencyBlock,2.5f), true );
				}
				ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds);
				if (!isShaking)
				{
					buttonShake();
				}
			}
		}
	}

	/// <summary>
	/// Each rect moves left by 5% of its width over 0.05 s, then right by 5% over 0.1 s starting at
	/// 0.05 s, then back starting at 0.15 s. The shake ends at 0.2 s, the same wait shakeComplete
	/// uses. For a rect 200 wide at x 100, that is 90, then 110, then 100.
	/// </summary>
	private void buttonShake()
	{
		isShaking = true;
		float originalX;
		foreach(LTRect l in shakeableRects)
		{
			// Captured before any tween starts, so each rect returns to where it began.
			originalX = l.rect.x;
			LeanTween.move(l,new Vector2(originalX - l.rect.width * 0.05f, l.rect.y),0.05f);
			LeanTween.move(l,new Vector2(originalX + l.rect.width * 0.05f, l.rect.y),0.1f).setDelay(0.05f);
			LeanTween.move(l,new Vector2(originalX, l.rect.y),0.05f).setDelay(0.15f);
		}
		ResourceManager.gameLogic.StartCoroutine( shakeComplete(0.2f));
	}
	private IEnumerator shakeComplete(float timeToWait)
	{
		yield return new WaitForSeconds(timeToWait);
		isShaking = false;
	}
}
