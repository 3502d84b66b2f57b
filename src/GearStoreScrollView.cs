/*
 * Builds and draws the gear store as a scrolling list of purchasable rows: equipment upgrades,
 * biome items, the current companion offer, seasonal treasures, special items and store powerups.
 * Each row is a nested GearStoreItem that caches its labels, styles, textures and cost from
 * GameData and hides itself when it should not be shown. The constructor lays out row-relative
 * rects and fills shared static styles, then builds the item list; the statics must exist first
 * because each item sizes its label against them when it is created. DrawWindow draws the
 * non-skipped rows and sends a click to the purchase call for that item's type. A successful
 * purchase plays a pop tween, refreshes every item through updateData, recounts the rows and
 * saves; block inventory changes also call updateData while the view is subscribed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
///  This class sets up GearStore's data, views, mechanics
///  its display, scrolling calc, number of rows, extent of scroll
///  rectangles accounting for gap between list and scroll bar
/// </summary>
public class GearStoreScrollView : GUITouchScrollView {
	/// <summary>
	/// One store row. The constructor calls UpdateItem at once, so the row's text, cost and skipped
	/// flag are set before the first draw.
	/// </summary>
	private class GearStoreItem {
		public Struts.ItemType	iType;				// the enum that id's this item as an Item Type
		public int				itemIndex;			// gear item index, companion index, or instance index for biome items " "
		public bool				skipped;			// whether this item should be visible and included in display length calc or not
		public bool				firstLoad;			// whether it has been updated before so we only update UI stuff once
		public bool				showGUIpop;			// used to prevent jarring no-source popups

		/// <summary>
		/// level is the owned level seen on the last refresh, and a change in it triggers a
		/// rebuild; nextLevel is the level being sold. Both stay 0 for treasures, companions and
		/// powerups.
		/// </summary>
		public int 				level;
		public int				nextLevel;
		public Inventory.ItemCost	iCost;				// enum index for block currency, int value for cost

		public string 			label;				// loc key var
		public string			subLabel;
		public string			costLabel;
		/// <summary>
		/// Full price text. Prices above 9999 are suffixified, and smaller ones are printed as
		/// plain digits.
		/// </summary>
		public string			costLabelDenomenator;
		public GUIStyle			labelStyle;
		public GUIStyle			sublabelStyle;
		public GUIStyle			costStyle;
		public GUIStyle  		costStyle_s;
		public Texture2D		Img;
		public Texture2D		GlowImg;
		public Texture2D		blockImg;
		public Color			GlowColor;
		/// <summary>
		/// Length of the last costLabel. It starts at 0, so the first cost update always picks a
		/// font tier.
		/// </summary>
		public int				costDigits;

		public GearStoreItem( Struts.ItemType type, int index ) {
			iType = type;
			itemIndex = index;
			firstLoad = true;
			UpdateItem();
		}

		/// <summary>
		/// Sets skipped and rebuilds display data for this type. An early return on a skip leaves
		/// firstLoad unchanged and skips UpdateCostProgress, so a hidden row is rebuilt in full
		/// when it shows again. Text and images are rebuilt only on first load or when the level or
		/// offer changes.
		/// </summary>
		public void UpdateItem() {
			skipped = false;
			switch( iType ) {
				case Struts.ItemType.Equipment:
					// Equipment at its final level has nothing left to sell, so it is hidden.
					if( GameData.ppsEquipmentLevels[itemIndex] == PPSGear.FinalLevelForItem((Struts.PPSEquipment)itemIndex) ) {
						skipped = true;
						return;
					}
					int temp = GameData.ppsEquipmentLevels[itemIndex];
					if( firstLoad || level != temp ) {
						level = temp;
						nextLevel = level + 1;

						Struts.PPSEquipment gearItem = (Struts.PPSEquipment)itemIndex;

						label =  PPSGear.GetStoreNameForLevel( gearItem, nextLevel );
						iCost = PPSGear.GetCostForPPS( gearItem, nextLevel );

						blockImg = ResourceManager.GetBlockInventoryTexture( iCost.currencyBlock );
						PPSGear.GetTextures( gearItem, nextLevel, out Img, out GlowImg, out GlowColor );
						float tempFloat = PPSGear.GetPPSrateForItem( gearItem, level );
						float nextlvlFloat = PPSGear.GetPPSrateForItem( gearItem, nextLevel );
						// Shows the gain of the next level over the current one. For example, a
						// rate of 2 at level 3 and 5 at level 4 gives "+3 PPS".
						float ppsStrength = nextlvlFloat - tempFloat;
						
						subLabel = "+" + ppsStrength.ToString() + " PPS";
						showGUIpop = true;
						UpdateLabelStyle();
					}
					// at this stage, the player has booted the boots, it must be there, without boots
					// opening the market will reveal its presence. With boots, the breadcrumb will be gone,
					// and the crumb system will have moved on anyway.
					if( itemIndex == (int)Struts.PPSEquipment.Boots && ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled( BreadcrumbGUI.SpecialCrumbs.Boots ) &&
					   GameData.activeBlockInventory[ (int)iCost.currencyBlock ] < iCost.cost ) {
						ResourceManager.breadcrumbGUI.ClearSpecialCrumb( BreadcrumbGUI.SpecialCrumbs.Boots );
						ResourceManager.TutorialController.SetCrumb( Struts.TutorialType.PPS, false, false );
					}
					break;
				case Struts.ItemType.BiomeSpecific:
					if( !PPSBiomeItems.IsAvailable((Struts.BiomeItem)itemIndex) ) {
						skipped = true;
						return;
					}
					temp = GameData.biomeItems[itemIndex];
					if( firstLoad || level != temp ) {
						level = temp;
						nextLevel = level + 1;

						Struts.BiomeItem biomeItem = (Struts.BiomeItem)itemIndex;

						// A level number is added only after the first level: nextLevel 1 shows
						// the bare name, and nextLevel 3 shows "Name 3".
						label = Translation.GetLocString( biomeItem ) + ( nextLevel > 1 ? " " + nextLevel.ToString() : string.Empty );
						if( biomeItem == Struts.BiomeItem.AsteroidKey ) {
							subLabel = "???";
						}
						else {
							float tempFloat = PPSBiomeItems.GetPPSrateForItem( biomeItem, level );
							float nextlvlFloat = PPSBiomeItems.GetPPSrateForItem( biomeItem, nextLevel );
							float ppsStrength = nextlvlFloat - tempFloat;

							subLabel = "+" + ppsStrength.ToString() + " PPS";
						}
						iCost = PPSBiomeItems.GetCost( biomeItem );
						blockImg = ResourceManager.GetBlockInventoryTexture( iCost.currencyBlock );
						Img = Resources.Load( PPSGear.biomeTexPath + biomeItem.ToString() ) as Texture2D;
						showGUIpop = true;
						UpdateLabelStyle();
					}
					break;
				case Struts.ItemType.SeasonalTreasure:
					// A treasure already owned is hidden. Each treasure below is also hidden
					// outside its season, and SnowGolem is shown in either Winter or NewYear.
					if( GameData.seasonalTreasures[itemIndex] ) {
						skipped = true;
						return;
					}
					Struts.SeasonalTreasure season = (Struts.SeasonalTreasure)itemIndex;
					switch( season ) {
						case Struts.SeasonalTreasure.CandyCorn:
							if( GameData.ACTIVE_SEASON != Struts.SpecialEvent.Halloween ) {
								skipped = true;
								return;
							}
							iCost = SeasonalTreasures.GetTreasureCost( season );
							break;
						case Struts.SeasonalTreasure.PumpkinPie:
							if( GameData.ACTIVE_SEASON != Struts.SpecialEvent.Harvest ) {
								skipped = true;
								return;
							}
							iCost = SeasonalTreasures.GetTreasureCost( season );
							break;
						case Struts.SeasonalTreasure.SnowGolem:
							if( GameData.ACTIVE_SEASON != Struts.SpecialEvent.Winter && GameData.ACTIVE_SEASON != Struts.SpecialEvent.NewYear ) {
								skipped = true;
								return;
							}
							iCost = SeasonalTreasures.GetTreasureCost( season );
							break;
						// Other treasure values return before firstLoad is cleared or a cost is
						// set.
						default:
							return;
					}
					// Treasures have no levels, so their text is built only once.
					if( firstLoad ) {
						label = Translation.GetLocString( season );
						// The strength is a fraction turned into a percent, so 0.25 shows as "+25%
						// PPS".
						subLabel = "+" + (Struts.getSeasonalTreasureStrength( season ) * 100).ToString() + "% PPS";

						blockImg = ResourceManager.GetBlockInventoryTexture( iCost.currencyBlock );
						Img = Resources.Load( PPSGear.seasonTexPath + ((Struts.SeasonalTreasure)itemIndex).ToString() ) as Texture2D;
						showGUIpop = true;
						UpdateLabelStyle();
					}
					break;
				case Struts.ItemType.Companion:
					// The companion row follows whichever companion (and price) GameData offers now, so
					// itemIndex is replaced here rather than fixed at construction.
					if( firstLoad || itemIndex != GameData.randPPSitem || iCost.cost != GameData.randPPSitemCost || (int)iCost.currencyBlock != GameData.randBlockPPSitemIndex ) {
						itemIndex = GameData.randPPSitem;
						label = Translation.GetLocString( (Struts.PPSCompanion)itemIndex );
						subLabel = "+" + Struts.getPPSCompanionStrength( (Struts.PPSCompanion)itemIndex ).ToString() + " PPS";

						iCost = new Inventory.ItemCost( (BlockIndex)GameData.randBlockPPSitemIndex, GameData.randPPSitemCost );

						blockImg = ResourceManager.GetBlockInventoryTexture( iCost.currencyBlock );
						Img = Resources.Load( PPSGear.companTexPath + ((Struts.PPSCompanion)itemIndex).ToString() ) as Texture2D;
						showGUIpop = true;
						UpdateLabelStyle();
					}
					break;
				case Struts.ItemType.Special:
					Struts.SpecialItem specialItem = (Struts.SpecialItem)itemIndex;

					if( !SpecialItems.IsAvailable( specialItem ) ) {
						skipped = true;
						return;
					}
					temp = SpecialItems.ItemLevel( specialItem );
					if( firstLoad || level != temp ) {
						level = temp;
						nextLevel = SpecialItems.ItemLevel( specialItem ) + 1;
						label = SpecialItems.GetName( specialItem, nextLevel );
						subLabel = SpecialItems.GetSubLabel( specialItem, nextLevel );
						iCost = SpecialItems.GetCost( (Struts.SpecialItem)itemIndex );
						// GetCost may give null here. blockImg then keeps its earlier value, and
						// UpdateCostProgress returns at once.
						if( iCost != null ) {
							blockImg = ResourceManager.GetBlockInventoryTexture( iCost.currencyBlock );
						}

						Img = SpecialItems.GetImage( specialItem, nextLevel );
						showGUIpop = true;
						UpdateLabelStyle();
					}
					break;
				case Struts.ItemType.StorePowerup:
					Struts.StorePowerups spowerup = (Struts.StorePowerups)itemIndex;
					// Powerups have fixed Runic prices and are built once. showGUIpop is never set
					// for them, so they get no pop tween.
					if( firstLoad ) {
						switch( spowerup ) {
							case Struts.StorePowerups.CooldownRefresh:
								label = "Cooldown Refresh";
								subLabel = "Refresh all cooldowns";
								iCost = new Inventory.ItemCost( BlockIndex.Runic, 50 );
								break;
							case Struts.StorePowerups.InstantMob:
								label = "Instant Mob";
								subLabel = "Summon a Mob";
								iCost = new Inventory.ItemCost( BlockIndex.Runic, 5 );
								break;
							default:
								return;
						}
						blockImg = ResourceManager.GetBlockInventoryTexture( iCost.currencyBlock );
						Img = Resources.Load( PPSGear.treasureTexPath + spowerup.ToString() ) as Texture2D;
						
						UpdateLabelStyle();
					}
					break;
				default:
					break;
			}
			// Reached only when the row was not skipped and no early return happened.
			firstLoad = false;
			// Runs on every refresh, not just on rebuilds, because the player's block count
			// changes without any level change.
			UpdateCostProgress();
		}

		/// <summary>
		/// Uses the shared static styles unless the label would overflow the title area. In that
		/// case it makes a private copy with a shrunk font, so one long name does not resize every
		/// row.
		/// </summary>
		private void UpdateLabelStyle() {
			labelStyle = BaseLabelStyle;
			sublabelStyle = SubLabelStyle;
			Vector2 textSz = labelStyle.CalcSize( new GUIContent( label ) );

			// we have too long of a name, shrink until it fits the title space
			if( textSz.x > itemRowSize.x || textSz.y > itemRowSize.y ) {
				labelStyle = new GUIStyle( BaseLabelStyle );
				labelStyle.fontSize = GUIUtil.FontSizeCalc( labelStyle, label, itemRowSize );
			}

			sublabelStyle = SubLabelStyle;
			// These two types use the smaller sublabel style. The constructor sizes it to fit a
			// longer descriptive sublabel.
			if( iType == Struts.ItemType.Special || iType == Struts.ItemType.StorePowerup ) {
				sublabelStyle = SubLabelStyleSmall;
			}
		}

		/// <summary>
		/// Builds the cost text and its colour from the price and the player's current block count.
		/// </summary>
		private void UpdateCostProgress() {
			if( iCost == null ) {
				return;
			}
			// Each item gets its own pair of cost styles, because colour and font size differ per
			// row. costStyle_s is a translucent black shadow drawn under the main text.
			if( costStyle == null ) {
				costStyle = new GUIStyle( GUIUtil.baseTextStyle );
				costStyle.alignment = TextAnchor.MiddleCenter;
				costStyle.normal.textColor = ResourceManager.darkred;

				costStyle_s = new GUIStyle( costStyle );
				costStyle_s.normal.textColor = new Color( 0f, 0f, 0f, 0.35f );
			}

			costLabelDenomenator = iCost.cost > 9999 ? GUIUtil.SuffixifyFloat( iCost.cost ) : iCost.cost.ToString();

			int blockAmt = GameData.activeBlockInventory[ (int)iCost.currencyBlock ];

			// For example, holding 120 blocks of a 500 price shows "120/500" in dark red, and
			// holding 600 shows "500" in white.
			if( blockAmt >= iCost.cost ) {//can purchase
				costLabel = costLabelDenomenator;
				costStyle.normal.textColor = Color.white;
			}
			else {
				costLabel = blockAmt.ToString() + "/" + costLabelDenomenator;
				costStyle.normal.textColor = ResourceManager.darkred;
			}

			// boss keys are measured in runic
			if( iCost.currencyBlock == BlockIndex.Runic ) {// is boss key
				// For Runic prices this replaces the text above with the plain price in white,
				// whatever the player holds.
				costLabel = iCost.cost.ToString();
				costStyle.normal.textColor = Color.white;
			}

			// The font tier is picked again only when the label length changes: more than 9
			// characters uses small, 8 or 9 uses medium, and 7 or fewer uses big.
			if( costLabel.Length != costDigits ) {
				// For example, "120/500" has 7 characters and gets the big font, while "1200/5000"
				// has 9 and gets the medium one.
				costDigits = costLabel.Length;
				if( costDigits > 9 ) {
					costStyle.fontSize = costFontSmall;
					costStyle_s.fontSize = costFontSmall;
				}
				else if( costDigits > 7 ) {
					costStyle.fontSize = costFontMed;
					costStyle_s.fontSize = costFontMed;
				}
				else {
					costStyle.fontSize = costFontBig;
					costStyle_s.fontSize = costFontBig;
				}
			}
		}
	}

	private Rect rScrollFrame; // a version of windowRect inset to fit windowcalc scheme
	/// <summary>
	/// Row-local rects for the first row. DrawWindow copies them and moves each copy down by
	/// rowSize.y for every shown row.
	/// </summary>
	private Rect rImgContainer, rTitleContainer, rSubLabelContainer, rCostContainer, rCostTextContainer, rCostTextContainer_s, rCostCurrencyContainer, rDividerStart;

	private Texture2D BuyBackground;
	private Texture2D dividerTexture;

	/// <summary>
	/// These statics are shared by all items and are set in the constructor, so building another
	/// view replaces them for every row.
	/// </summary>
	static GUIStyle BaseLabelStyle;
	static GUIStyle SubLabelStyle;
	static GUIStyle SubLabelStyleSmall;
	static Vector2 itemRowSize;
	private static int baseFontSize;

	static int costFontSmall;
	static int costFontMed;
	static int costFontBig;

	/// <summary>
	/// Number of hidden items found by the last updateViewCalc.
	/// </summary>
	int skipCount;
	/// <summary>
	/// List order is draw order.
	/// </summary>
	List<GearStoreItem> GearStoreItemList;

	/// <summary>
	/// Counts failed purchases in non-Runic currency. It resets after a flyby popup at 5.
	/// </summary>
	int errorCount;

	/// <summary>
	/// Created the first time the Boots row is drawn while its crumb is on, and then reused, so it
	/// keeps that first position.
	/// </summary>
	LTRect rBreadcrumbContainerBoots;

	// scroll view width normalizer is done at runtime.
	public GearStoreScrollView( Rect wRect, int rowHeight ) : base( wRect, rowHeight ) {
		// The scroll frame is windowRect moved in by listMargin.
		rScrollFrame = new Rect( windowRect.x + listMargin.x, windowRect.y + listMargin.y, listSize.x, listSize.y );
		listSize.y = rScrollFrame.height; // consistent display list

		rImgContainer 			= new Rect( 0, 0.1f * rowSize.y, 0.8f * rowSize.y, 0.8f * rowSize.y );
		float textWidth 		= rowSize.x - ( rImgContainer.width + rowSize.x * 0.03f + rowSize.x * 0.25f );
		rTitleContainer 		= new Rect( rowSize.x * 0.02f + rImgContainer.width, 0f, textWidth, rowSize.y * 0.6f );
		rSubLabelContainer 		= new Rect( rowSize.x * 0.05f + rImgContainer.width, rTitleContainer.yMax, textWidth - rowSize.x * 0.02f,
											rowSize.y * 0.4f );
		rCostContainer 			= new Rect( rowSize.x - rowSize.x * 0.25f, 0.1f * rowSize.y, rowSize.x * 0.25f, 0.8f * rowSize.y );

		float costCurrencyDim	= rCostContainer.height * 0.55f;
		rCostTextContainer 		= new Rect( rCostContainer.x, rCostContainer.y, rCostContainer.width, rCostContainer.height * 0.45f );
		// The shadow text is moved down and right by 0.25% of screen width.
		rCostTextContainer_s 	= new Rect( rCostTextContainer.x + Screen.width * 0.0025f, rCostTextContainer.y + Screen.width * 0.0025f,
											rCostTextContainer.width, rCostTextContainer.height );
		// The currency icon is a square 55% of the cost area's height, centred horizontally and
		// overlapping the bottom of the cost text.
		rCostCurrencyContainer 	= new Rect( rCostContainer.x + ( rCostContainer.width - costCurrencyDim ) * 0.5f,
											rCostTextContainer.yMax * 0.85f, costCurrencyDim, costCurrencyDim );
		// The divider starts at the bottom edge of the row and is 3% of the row height.
		rDividerStart			= new Rect( rowSize.x * 0.02f, rowSize.y, rowSize.x * 0.96f, rowSize.y * 0.03f );

		rBreadcrumbContainerBoots = null;

		// The base label font is sized so a sample name fits the title area; longer labels are
		// shrunk per item in UpdateLabelStyle.
		itemRowSize = new Vector2( rTitleContainer.width, rTitleContainer.height );
		BaseLabelStyle = new GUIStyle( GUIUtil.baseTextStyle );
		BaseLabelStyle.alignment = TextAnchor.LowerLeft;
		baseFontSize = GUIUtil.FontSizeCalc( BaseLabelStyle, "Emerald Legging", itemRowSize );
		BaseLabelStyle.fontSize = baseFontSize;

		SubLabelStyle = new GUIStyle( GUIUtil.baseTextStyle );
		SubLabelStyle.fontSize = GUIUtil.FontSizeCalc( SubLabelStyle, "+9999 PPS", new Vector2( rSubLabelContainer.width * 0.9f, rSubLabelContainer.height * 0.6f ) );
		SubLabelStyle.alignment = TextAnchor.MiddleLeft;

		SubLabelStyleSmall = new GUIStyle( SubLabelStyle );
		SubLabelStyleSmall.fontSize = GUIUtil.FontSizeCalc( SubLabelStyleSmall, SpecialItems.GetSubLabel( Struts.SpecialItem.Lighter, 1 ),
															new Vector2( rSubLabelContainer.width, rSubLabelContainer.height * 0.7f ) );

		GUIStyle tempStyle = new GUIStyle( GUIUtil.baseTextStyle );
		tempStyle.alignment = TextAnchor.MiddleCenter;
		// The three cost fonts are sized to sample strings of 7, 9 and 10 characters, which match
		// the length tiers used in UpdateCostProgress.
		costFontBig = GUIUtil.FontSizeCalc( tempStyle, "999/999", new Vector2( rCostTextContainer.width * 0.9f, rCostTextContainer.height * 0.9f ) );
		costFontMed = GUIUtil.FontSizeCalc( tempStyle, "9998/9999", new Vector2( rCostTextContainer.width * 0.9f, rCostTextContainer.height * 0.9f ) );
		costFontSmall = GUIUtil.FontSizeCalc( tempStyle, "9999/10000", new Vector2( rCostTextContainer.width * 0.9f, rCostTextContainer.height * 0.9f ) );

		BuyBackground = ResourceManager.smallButtonTexture;
		// A one-pixel translucent grey texture, stretched to form each divider.
		dividerTexture = new Texture2D( 1, 1 );
		dividerTexture.SetPixel( 0, 0, new Color( 0.7f, 0.7f, 0.7f, 0.4f ) );
		dividerTexture.Apply();

		// This must come last, because creating each item reads the static styles and sizes set
		// above.
		initGearStoreData();
	}
	
	public override void ActionSubscribe() {
		// Any block inventory change refreshes every row. ActionUnSubscribe removes the same
		// handler.
		ResourceManager.BlockLevelManager.BlockChange += updateData;
	}
	
	public override void ActionUnSubscribe() {
		ResourceManager.BlockLevelManager.BlockChange -= updateData;
	}

	/// <summary>
	/// Draws only the rows inside the current scroll range. The row rects move forward for every
	/// non-skipped row, so shown rows pack together with no gaps.
	/// </summary>
	public override void DrawWindow() {
		GUI.depth = 5;
		Rect drawRowRect 		= new Rect( 0, 0, rowSize.x, rowSize.y );
		Rect drawImgRect		= new Rect( rImgContainer );
		Rect drawTitleRect		= new Rect( rTitleContainer );
		Rect drawSubLabelRect	= new Rect( rSubLabelContainer );
		Rect drawCostRect		= new Rect( rCostContainer );
		Rect drawCostText		= new Rect( rCostTextContainer );
		Rect drawCostText_s		= new Rect( rCostTextContainer_s );
		Rect drawCostCurrRect	= new Rect( rCostCurrencyContainer );
		
		Rect divRect			= new Rect( rDividerStart );

		// Resets a NaN scroll offset to the top before it reaches the scroll calls.
		if( float.IsNaN( scrollPosition.y ) ) {
			scrollPosition.y = 0f;
		}

		// desktop scrolling with mouse + scrollbar control where applicable
		if( desktopScrolling && scrollThumbEnabled ) {
			// The desktop scrollbar sits outside the scroll view and maps 0 to scrollMax.
			scrollPosition.y = GUI.VerticalScrollbar( desktopScrollBarRect, scrollPosition.y, 1, 0, scrollMax );
		}

		// Both scroll styles are none, so only the content rows are drawn.
		scrollPosition = GUI.BeginScrollView( rScrollFrame, scrollPosition, this.rList, GUIStyle.none, GUIStyle.none );
		int drawnRow = 0;
		GearStoreItem gItem;
		for( int i = 0; i < GearStoreItemList.Count; i++ ) {

			gItem = GearStoreItemList[i];
			if( gItem.skipped ) {
				continue;
			}
			// don't do anything for rows that wont be inside the scroll frame at this vertical offset
			if( drawRowRect.yMax >= scrollPosition.y && drawRowRect.yMin <= scrollPosition.y + rScrollFrame.height ) {

				// draw the divider if there's a row of stuff already there
				if( drawnRow < numRows - 1 ) {
					GUI.DrawTexture( divRect, dividerTexture );
				}
				// a glow underground the image when we don't have it for higher tiers
				if( gItem.GlowImg != null ) {
					Color temp = GUI.color;
					GUI.color = gItem.GlowColor;
					GUI.DrawTexture( drawImgRect, gItem.GlowImg );
					GUI.color = temp;
				}

				// The item image is drawn over its optional tinted glow.
				GUI.DrawTexture( drawImgRect, gItem.Img );

				GUI.Label( drawTitleRect, gItem.label, gItem.labelStyle );
				GUI.Label( drawSubLabelRect, gItem.subLabel, gItem.sublabelStyle );

				// auto-purchase buttons are all the same with layered info
				GUI.DrawTexture( drawCostRect, BuyBackground );
				
				// The shadow text is drawn first, so the main cost text lies on top of it.
				GUI.Label( drawCostText_s, gItem.costLabel, gItem.costStyle_s );
				GUI.Label( drawCostText, gItem.costLabel, gItem.costStyle );
				GUI.DrawTexture(drawCostCurrRect, gItem.blockImg);

				if( ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled( BreadcrumbGUI.SpecialCrumbs.Boots ) &&
				    gItem.iType == Struts.ItemType.Equipment && gItem.itemIndex == (int)Struts.PPSEquipment.Boots ) {
					if( rBreadcrumbContainerBoots == null ) {
						rBreadcrumbContainerBoots = new LTRect( BreadcrumbGUI.IndicatorRectFromBounds( drawCostRect ) );
						BreadcrumbGUI.StartTween( rBreadcrumbContainerBoots, 0f );
					}
					GUI.DrawTexture( rBreadcrumbContainerBoots.rect, BreadcrumbGUI.breadCrumbTexture );
				}
				// An invisible button over the cost area. A click acts only when mainGUI reports
				// this depth as interactable.
				if( GUI.Button( drawCostRect, GUIContent.none, GUIStyle.none ) && mainGUI.IsGUIinteractable( GUI.depth ) ) {

					// The powerup branch and the Runic special branch leave success false because
					// their outcome comes later from the popup callback. With Runic cost,
					// PurchaseAttempt then does nothing.
					bool success = false;

					switch( gItem.iType ) {
						case Struts.ItemType.Equipment:
							success = GameData.upgradePPSItem( (Struts.PPSEquipment)gItem.itemIndex, gItem.iCost );
							break;
						case Struts.ItemType.BiomeSpecific:
							success = PPSBiomeItems.AttemptPurchase( (Struts.BiomeItem)gItem.itemIndex );
							break;
						case Struts.ItemType.SeasonalTreasure:
							success = SeasonalTreasures.AttemptTreasurePurchase( (Struts.SeasonalTreasure)gItem.itemIndex );
							break;
						case Struts.ItemType.Companion:
							success = GameData.purchaseRandPPSItem( (Struts.PPSCompanion)gItem.itemIndex, gItem.iCost );
							break;
						case Struts.ItemType.StorePowerup:
							// The lambda below captures this per-iteration copy. gItem is declared
							// outside the loop and changes on every pass.
							GearStoreItem tempGItem = gItem;
							string label = Translation.GetLocString( (Struts.StorePowerups)tempGItem.itemIndex );

							if( !GameData.StorePowerup_available( (Struts.StorePowerups)tempGItem.itemIndex ) ) {
								ResourceManager.PopupViewController.ShowPopup( new SimplePopup( "Store Error", "Item unavailable\n\nPlease try again later", true ), false );
							}
							else {
								ResourceManager.PopupViewController.ShowPopup(
									new SpendRunicPopup( label,
														 tempGItem.iCost.cost, () => { GameData.attemptStorePowerupPurchase( (Struts.StorePowerups)tempGItem.itemIndex, tempGItem.iCost ); } ), false );
							}
							break;
						case Struts.ItemType.Special:// another silver bullet case, uses its own popup
							if( gItem.iCost.currencyBlock == BlockIndex.Runic ) {
								GearStoreItem tempSpecItem = gItem;
								string specialItemName = SpecialItems.GetName( (Struts.SpecialItem)tempSpecItem.itemIndex, tempSpecItem.nextLevel );
								// drawImgRect is declared outside the loop and keeps moving down.
								// A copy made here keeps this row's position for the callback.
								Rect rImgSpec = new Rect( drawImgRect );

								ResourceManager.PopupViewController.ShowPopup(
									new SpendRunicPopup( specialItemName,
														 tempSpecItem.iCost.cost, () => {
										if( SpecialItems.AttemptPurchase( (Struts.SpecialItem)tempSpecItem.itemIndex ) ) {
											PopUIandUpdate( tempSpecItem, rImgSpec );
										}
									} ), false );
							}
							else {
								success = SpecialItems.AttemptPurchase( (Struts.SpecialItem)gItem.itemIndex );
							}
							break;
						default:
							break;
					}

					PurchaseAttempt( success, gItem, drawImgRect );
				}
			}// end visibility check

			// Every rect moves down one row for each non-skipped item, whether it was in view or
			// not.
			drawRowRect.y	+= rowSize.y;
			drawImgRect.y	+= rowSize.y;
			drawTitleRect.y	+= rowSize.y;
			drawSubLabelRect.y	+= rowSize.y;
			drawCostRect.y	+= rowSize.y;
			drawCostText.y	+= rowSize.y;
			drawCostText_s.y	+= rowSize.y;
			drawCostCurrRect.y	+= rowSize.y;
			divRect.y		+= rowSize.y;

			drawnRow++;
		}// end loop
		GUI.EndScrollView();

		// The touch scroll thumb is drawn only when the desktop scrollbar is not used.
		if( scrollThumbEnabled && !desktopScrolling ) {
			DrawScrollThumb();
		}

		if( savedScroll ) {
			RestoreSavedScrollPosition();
		}
	}// end update

	/// <summary>
	/// A success plays the pop tween and refreshes. A failure in any non-Runic currency counts
	/// toward the flyby popup.
	/// </summary>
	private void PurchaseAttempt( bool success, GearStoreItem gItem, Rect rImgLoc ) {
		if( success ) {
			PopUIandUpdate( gItem, rImgLoc );
		}
		else if( gItem.iCost.currencyBlock != BlockIndex.Runic ) {
			IncrementErrorCount( gItem.iCost.currencyBlock );
		}
	}

	/// <summary>
	/// Turns the row-local image rect into screen space by adding window and margin offsets and
	/// subtracting the scroll. For example, list y 210 with window y 50, margin 20 and scroll 150
	/// gives 130.
	/// </summary>
	private void PopUIandUpdate( GearStoreItem gItem, Rect scrollViewOrigin ) {
		if( gItem.showGUIpop ) {
			Rect sourceRect = new Rect( scrollViewOrigin.x + windowRect.x + listMargin.x,
										scrollViewOrigin.y + windowRect.y + listMargin.y - scrollPosition.y,
										scrollViewOrigin.width, scrollViewOrigin.height );

			ResourceManager.inventoryPop.TweenIntoPop( gItem.Img, sourceRect, 0.8f, 0f, LeanTweenType.easeInSine );
		}

		// The rows are refreshed before the save is attempted.
		updateData();
		PFCloudSave.AttemptSave( false ); // purchase
	}

	/// <summary>
	/// Every fifth failure shows a flyby for the block that was short, then the count starts again.
	/// </summary>
	private void IncrementErrorCount( BlockIndex block ) {
		errorCount++;

		if( errorCount >= 5 ) {
			errorCount = 0;
			ResourceManager.PopupViewController.ShowPopup( new FlybyPopup( block, 2.5f ), false );
		}
	}

	/// <summary>
	/// Builds the list in a fixed order. Equipment below its final level comes first, then the
	/// biome items for each index up to biomesUnlocked.Length, then the companion, the three
	/// treasures, and one entry per SpecialItem and StorePowerups value. Whether each row is shown
	/// is left to UpdateItem.
	/// </summary>
	private void initGearStoreData() {
		GearStoreItemList = new List<GearStoreItem>();

		int i, g;

		for( i = 0; i < GameData.ppsEquipmentLevels.Length; i++ ) {
			// skipped on construction? ( already at the final level )
			if( GameData.ppsEquipmentLevels[i] < PPSGear.FinalLevelForItem( (Struts.PPSEquipment)i ) ) {
				GearStoreItemList.Add( new GearStoreItem( Struts.ItemType.Equipment, i ) );
			}
		}

		for( i = 0; i < GameData.biomesUnlocked.Length; i++ ) {
			int[] biomeItemIndexes = PPSBiomeItems.GetIntIndexesForBiome( (Struts.Biomes)i );
			for( g = 0; g < biomeItemIndexes.Length; g++ ) {
				GearStoreItemList.Add( new GearStoreItem( Struts.ItemType.BiomeSpecific, biomeItemIndexes[g] ) );
			}
		}

		// the companion on offer (UpdateItem follows GameData's offer)
		GearStoreItemList.Add( new GearStoreItem( Struts.ItemType.Companion, GameData.randPPSitem ) );

		// specifically listed seasonal treasures 
		GearStoreItemList.Add( new GearStoreItem( Struts.ItemType.SeasonalTreasure, (int)Struts.SeasonalTreasure.CandyCorn ) );
		GearStoreItemList.Add( new GearStoreItem( Struts.ItemType.SeasonalTreasure, (int)Struts.SeasonalTreasure.PumpkinPie ) );
		GearStoreItemList.Add( new GearStoreItem( Struts.ItemType.SeasonalTreasure, (int)Struts.SeasonalTreasure.SnowGolem ) );

		// Index g runs from 0 to the value count minus 1 and is cast back to the enum in
		// UpdateItem.
		int max = System.Enum.GetValues( typeof( Struts.SpecialItem ) ).Length;
		for( g = 0; g < max; g++ ) {
			GearStoreItemList.Add( new GearStoreItem( Struts.ItemType.Special, g ) );
		}

		max = System.Enum.GetValues( typeof( Struts.StorePowerups ) ).Length;
		for( g = 0; g < max; g++ ) {
			GearStoreItemList.Add( new GearStoreItem( Struts.ItemType.StorePowerup, g ) );
		}

		// Counts visible rows and sizes the scroll list for the first draw.
		updateViewCalc();
	}

	/// <summary>
	/// Refreshes every item and then recounts visible rows, because purchases and season or
	/// availability changes can change the skipped flags.
	/// </summary>
	public override void updateData() {
		foreach( GearStoreItem gItem in GearStoreItemList ) {
			gItem.UpdateItem();
		}

		updateViewCalc();
	}

	/// <summary>
	/// Works out the list height, scroll range and scrollbar from the current skipped flags.
	/// </summary>
	private void updateViewCalc() {
		skipCount = 0;
		foreach( GearStoreItem item in GearStoreItemList ) {
			if( item.skipped ) {
				skipCount++;
			}
		}

		// calc visible # of rows and then calc normal things
		numRows = GearStoreItemList.Count - skipCount;
		float listHeight = numRows * rowSize.y; 
		// For example, 12 rows of height 100 in a 500-high view give a scrollMax of 700.
		scrollMax = listHeight - listSize.y;
		// it always wants to bump so -> set a " row " worth of null space at the end
		this.rList = new Rect( 0, 0, rowSize.x, listHeight + rowSize.y * 0.05f );

		// a scrollbar iff more rows exist than the window size wants to show.
		scrollThumbEnabled = ( this.rList.height > listSize.y ) ? true : false;

		//defaults to desktop scrollbar so variable here
		desktopScrollBarRect = new Rect( rScrollFrame.xMax, rScrollFrame.y, scrollThumbTexture.width, rScrollFrame.height );
	}
}
