/*
 * Flattens the inventory into header and entry rows and draws them in a GUI scroll view at a fixed
 * row height. updateData clears the rows and rebuilds them in the order pickaxes, blocks, gear,
 * items, from PickaxeController, Inventory, GameData and SpecialItems. It then recomputes the list
 * height and scroll limits; the texts and textures it stores reflect the state at that rebuild.
 * DrawWindow walks the rows each pass, draws only those in view and sends taps to RowTapped.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's inventory as one scrolling list under section headers: every pickaxe, the blocks
/// found so far with the count held, the eight gear pieces and the items owned. A tap on a
/// pickaxe opens its info popup (its locked popup, to buy it, while locked); a tap on gear or an
/// item opens GearInfoPopup. The rows are rebuilt by updateData.
/// </summary>
public class GearInventoryScrollView : GUITouchScrollView {
	/// <summary>
	/// What GearInfoPopup shows for a gear piece or an item.
	/// </summary>
	public class GearItem {
		public Struts.ItemType	iType;
		public int				itemIndex;		// index in the enum of its type
		public bool				unlocked;		// owned
		public bool				hidden;			// not found yet: shown dark under a question mark
		public Texture2D		Img;
		public Texture2D		GlowImg;
		public Color			GlowColor;

		public GearItem( Struts.ItemType type, int index, bool isUnlocked, Texture2D img ) {
			iType = type;
			itemIndex = index;
			unlocked = isUnlocked;
			Img = img;
			GlowColor = Color.white;
		}
	}

	/// <summary>
	/// A row with neither an item nor a pickaxe is drawn as a plain label and cannot be tapped;
	/// header rows use only their text.
	/// </summary>
	private class InventoryRow {
		public string		text;
		public bool			header;
		public bool			dimmed;			// drawn darker: locked pickaxes and gear not owned
		public Texture2D	img;
		public Texture2D	glowImg;
		public Color		glowColor = Color.white;
		public GearItem		item;			// tap opens GearInfoPopup
		public Pickaxe?		pickaxe;		// tap opens the pickaxe popups
	}

	/// <summary>
	/// Row i is drawn at y = i times the row height inside the scroll content.
	/// </summary>
	private List<InventoryRow> rows = new List<InventoryRow>();

	private Rect rScrollFrame;
	private Rect rImgContainer, rTextContainer, rDividerStart;
	private GUIStyle rowStyle, headerStyle;
	private Texture2D dividerTexture;
	private Color dimColor = new Color( 0.35f, 0.35f, 0.35f, 1f );
	private LTRect rBreadcrumbContainerClay;

	public GearInventoryScrollView( Rect wRect, int rowHeight ) : base( wRect, rowHeight ) {
		rScrollFrame = new Rect( windowRect.x + listMargin.x, windowRect.y + listMargin.y, listSize.x, listSize.y );

		// These rects are relative to a row's top-left corner, and DrawWindow shifts them down
		// once per row. With rows 1000 by 100, the image sits at 20,10 and is 80 by 80, and the
		// text box starts at x 130 with width 850.
		rImgContainer	= new Rect( rowSize.x * 0.02f, rowSize.y * 0.1f, rowSize.y * 0.8f, rowSize.y * 0.8f );
		rTextContainer	= new Rect( rImgContainer.xMax + rowSize.x * 0.03f, 0f, rowSize.x - rImgContainer.xMax - rowSize.x * 0.05f, rowSize.y );
		// y equals the row height, so the divider lies on the boundary with the next row and is 3%
		// of a row thick.
		rDividerStart	= new Rect( rowSize.x * 0.02f, rowSize.y, rowSize.x * 0.96f, rowSize.y * 0.03f );

		rowStyle = new GUIStyle( GUIUtil.baseTextStyle );
		rowStyle.alignment = TextAnchor.MiddleLeft;
		// The font size is set once from a long sample label, so every row shares one size
		// whatever its own text.
		rowStyle.fontSize = GUIUtil.FontSizeCalc( rowStyle, "Red Sandstone Pickaxe Lv 99 (Active)", new Vector2( rTextContainer.width, rTextContainer.height * 0.6f ) );

		headerStyle = new GUIStyle( GUIUtil.baseTextStyle );
		headerStyle.alignment = TextAnchor.LowerLeft;
		headerStyle.normal.textColor = Color.yellow;
		headerStyle.fontSize = GUIUtil.FontSizeCalc( headerStyle, "Pickaxes", new Vector2( rowSize.x * 0.5f, rowSize.y * 0.7f ) );

		// A 1x1 texture is stretched over the divider rect; Apply is needed for SetPixel to take
		// effect.
		dividerTexture = new Texture2D( 1, 1 );
		dividerTexture.SetPixel( 0, 0, new Color( 0.7f, 0.7f, 0.7f, 0.4f ) );
		dividerTexture.Apply();
	}

	public override void ActionSubscribe() {
		// While subscribed, each BlockChange rebuilds the whole list; the event holds a reference
		// to this view until ActionUnSubscribe removes it.
		ResourceManager.BlockLevelManager.BlockChange += updateData;
	}

	public override void ActionUnSubscribe() {
		ResourceManager.BlockLevelManager.BlockChange -= updateData;
	}

	public override void updateData() {
		rows.Clear();
		AddPickaxeRows();
		AddBlockRows();
		AddGearRows();
		AddItemRows();

		numRows = rows.Count;
		rList = new Rect( 0, 0, rowSize.x, numRows * rowSize.y );
		// With 30 rows of 100 and a list height of 900, rList is 3000 high and scrollMax is 2100;
		// a shorter list gives a negative scrollMax and no scroll thumb.
		scrollMax = rList.height - listSize.y;
		scrollThumbEnabled = rList.height > listSize.y;
		desktopScrollBarRect = new Rect( rScrollFrame.xMax, rScrollFrame.y, scrollThumbTexture.width, rScrollFrame.height );
	}

	private void AddHeader( string text ) {
		InventoryRow row = new InventoryRow();
		row.text = text;
		row.header = true;
		rows.Add( row );
	}

	private void AddItemRow( GearItem item, string text ) {
		InventoryRow row = new InventoryRow();
		// Hidden items show "???" but keep their image, which DrawRowImage paints as a dark
		// silhouette.
		row.text = item.hidden ? "???" : text;
		row.img = item.Img;
		row.glowImg = item.GlowImg;
		row.glowColor = item.GlowColor;
		// Hidden and dimmed never both hold: an unowned hidden item is blacked out rather than
		// greyed.
		row.dimmed = !item.unlocked && !item.hidden;
		row.item = item;
		rows.Add( row );
	}

	private void AddPickaxeRows() {
		AddHeader( "Pickaxes" );
		foreach( Pickaxe pick in PickaxeController.PickaxeRenderOrder ) {
			InventoryRow row = new InventoryRow();
			row.pickaxe = pick;
			row.img = PickaxeController.GetPickaxeTexture( pick );
			if( PickaxeController.IsUnlocked( pick ) ) {
				row.text = PickaxeController.GetName( pick ) + " Lv " + PickaxeController.GetLevel( pick ) +
						   ( PickaxeController.ActivePickaxe == pick ? " (Active)" : string.Empty );
				if( PickaxeController.HasGlow( pick ) ) {
					row.glowImg = PickaxeController.GetGlowTexture( pick );
					row.glowColor = PickaxeController.GetGlowColor( pick );
				}
			}
			else {
				row.text = PickaxeController.GetName( pick ) + " (Locked)";
				row.dimmed = true;
			}
			rows.Add( row );
		}
	}

	// Only blocks found at least once are listed; the count is what is held now.
	private void AddBlockRows() {
		AddHeader( "Blocks" );
		for( int j = 0; j < Inventory.numOfBlocks; j++ ) {
			// j indexes Inventory's name list, while id indexes the GameData block arrays and
			// BlockIndex; static_BlockIDs maps one to the other.
			int id = Inventory.static_BlockIDs[j];
			if( GameData.totalBlockInventory[id] <= 0 ) {
				continue;
			}
			InventoryRow row = new InventoryRow();
			// {0:n0} groups digits and shows no decimals, so 1234567 shows as 1,234,567 under an
			// English culture.
			row.text = Inventory.getName( j ) + ": " + string.Format( "{0:n0}", GameData.activeBlockInventory[id] );
			row.img = ResourceManager.GetBlockInventoryTexture( (BlockIndex)id );
			rows.Add( row );
		}
	}

	private void AddGearRows() {
		AddHeader( "Gear" );
		// There is one row per slot of ppsEquipmentLevels, with the index cast to PPSEquipment;
		// level 0 still gets a row, greyed as not owned.
		for( int i = 0; i < GameData.ppsEquipmentLevels.Length; i++ ) {
			Struts.PPSEquipment gear = (Struts.PPSEquipment)i;
			int level = GameData.ppsEquipmentLevels[i];
			GearItem item = new GearItem( Struts.ItemType.Equipment, i, level > 0, null );
			PPSGear.GetTextures( gear, level, out item.Img, out item.GlowImg, out item.GlowColor, true );
			AddItemRow( item, PPSGear.GetName( gear ) + ( level > 0 ? " Lv " + level : " (Not owned)" ) );
		}
	}

	// Owned items; the chest treasures are all listed, the ones not found yet hidden.
	private void AddItemRows() {
		AddHeader( "Items" );
		int i;
		for( i = 0; i < GameData.biomeItems.Length; i++ ) {
			int level = GameData.biomeItems[i];
			// At level 1 only the name is shown; the level is added from 2 up.
			if( level > 0 ) {
				Struts.BiomeItem biomeItem = (Struts.BiomeItem)i;
				AddItemRow( new GearItem( Struts.ItemType.BiomeSpecific, i, true, Resources.Load( PPSGear.biomeTexPath + biomeItem.ToString() ) as Texture2D ),
							Translation.GetLocString( biomeItem ) + ( level > 1 ? " Lv " + level : string.Empty ) );
			}
		}
		for( i = 0; i < GameData.ppsCompanionLevels.Length; i++ ) {
			int count = GameData.ppsCompanionLevels[i];
			if( count > 0 ) {
				Struts.PPSCompanion companion = (Struts.PPSCompanion)i;
				AddItemRow( new GearItem( Struts.ItemType.Companion, i, true, Resources.Load( PPSGear.companTexPath + companion.ToString() ) as Texture2D ),
							Translation.GetLocString( companion ) + " x" + count );
			}
		}
		for( i = 0; i < GameData.seasonalItemLevels.Length; i++ ) {
			int count = GameData.seasonalItemLevels[i];
			if( count > 0 ) {
				Struts.SeasonalItem seasonalItem = (Struts.SeasonalItem)i;
				AddItemRow( new GearItem( Struts.ItemType.SeasonalItem, i, true, Resources.Load( PPSGear.seasonTexPath + seasonalItem.ToString() ) as Texture2D ),
							Translation.GetLocString( seasonalItem ) + " x" + count );
			}
		}
		// Special items come from the enum's values, so itemIndex is each value's number, not its
		// position.
		foreach( Struts.SpecialItem specialItem in System.Enum.GetValues( typeof( Struts.SpecialItem ) ) ) {
			int level = SpecialItems.ItemLevel( specialItem );
			if( level > 0 ) {
				AddItemRow( new GearItem( Struts.ItemType.Special, (int)specialItem, true, SpecialItems.GetImage( specialItem, level ) ),
							SpecialItems.GetName( specialItem, level ) );
			}
		}
		for( i = 0; i < GameData.chestTreasures.Length; i++ ) {
			Struts.ChestTreasure treasure = (Struts.ChestTreasure)i;
			GearItem item = new GearItem( Struts.ItemType.Treasure, i, GameData.chestTreasures[i], Resources.Load( PPSGear.treasureTexPath + treasure.ToString() ) as Texture2D );
			item.hidden = !item.unlocked;
			AddItemRow( item, Translation.GetLocString( treasure ) );
		}
		for( i = 0; i < GameData.seasonalTreasures.Length; i++ ) {
			// Seasonal treasures, unlike chest treasures, are listed only once owned.
			if( GameData.seasonalTreasures[i] ) {
				Struts.SeasonalTreasure treasure = (Struts.SeasonalTreasure)i;
				AddItemRow( new GearItem( Struts.ItemType.SeasonalTreasure, i, true, Resources.Load( PPSGear.seasonTexPath + treasure.ToString() ) as Texture2D ),
							Translation.GetLocString( treasure ) );
			}
		}
	}

	public override void DrawWindow() {
		// The same depth is handed to mainGUI.IsGUIinteractable when a tap is checked.
		GUI.depth = 5;
		// The working rects start at row 0, and every loop pass moves all four down one row
		// height, whether or not the row was drawn.
		Rect drawRowRect	= new Rect( 0, 0, rowSize.x, rowSize.y );
		Rect drawImgRect	= new Rect( rImgContainer );
		Rect drawTextRect	= new Rect( rTextContainer );
		Rect divRect		= new Rect( rDividerStart );

		// A NaN offset would fail every visibility comparison below, so no row would be drawn; it
		// is reset to the top.
		if( float.IsNaN( scrollPosition.y ) ) {
			scrollPosition.y = 0f;
		}

		if( desktopScrolling && scrollThumbEnabled ) {
			// The desktop bar maps 0 to scrollMax with a thumb size of 1.
			scrollPosition.y = GUI.VerticalScrollbar( desktopScrollBarRect, scrollPosition.y, 1, 0, scrollMax );
		}

		scrollPosition = GUI.BeginScrollView( rScrollFrame, scrollPosition, rList, GUIStyle.none, GUIStyle.none );
		for( int i = 0; i < rows.Count; i++ ) {
			InventoryRow row = rows[i];
			// only rows inside the scroll frame at this offset are drawn
			if( drawRowRect.yMax >= scrollPosition.y && drawRowRect.yMin <= scrollPosition.y + rScrollFrame.height ) {
				if( row.header ) {
					GUI.Label( drawRowRect, row.text, headerStyle );
				}
				else {
					// A divider follows an entry only when the next row is also an entry, so never
					// after the last row or above a header.
					if( i < rows.Count - 1 && !rows[i + 1].header ) {
						GUI.DrawTexture( divRect, dividerTexture );
					}
					DrawRowImage( row, drawImgRect );

					if( row.item != null || row.pickaxe.HasValue ) {
						// The button is drawn every pass; a press counts only when mainGUI allows
						// input at this depth.
						if( GUI.Button( drawTextRect, row.text, rowStyle ) && mainGUI.IsGUIinteractable( GUI.depth ) ) {
							RowTapped( row );
						}
					}
					else {
						GUI.Label( drawTextRect, row.text, rowStyle );
					}

					// The Clay indicator rect is created and tweened once, at the top centre of
					// the image where the row is first drawn, then reused on later passes.
					if( row.pickaxe == Pickaxe.Clay && ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled( BreadcrumbGUI.SpecialCrumbs.ClayPickaxe ) ) {
						if( rBreadcrumbContainerClay == null ) {
							rBreadcrumbContainerClay = new LTRect( BreadcrumbGUI.IndicatorRectFromBounds( new Rect( drawImgRect.center.x, drawImgRect.y, 1f, 1f ) ) );
							BreadcrumbGUI.StartTween( rBreadcrumbContainerClay, 0f );
						}
						GUI.DrawTexture( rBreadcrumbContainerClay.rect, BreadcrumbGUI.breadCrumbTexture );
					}
				}
			}

			drawRowRect.y	+= rowSize.y;
			drawImgRect.y	+= rowSize.y;
			drawTextRect.y	+= rowSize.y;
			divRect.y		+= rowSize.y;
		}
		GUI.EndScrollView();

		// Touch scrolling uses the thumb; desktop scrolling has already drawn its own bar above.
		if( scrollThumbEnabled && !desktopScrolling ) {
			DrawScrollThumb();
		}

		if( savedScroll ) {
			RestoreSavedScrollPosition();
		}
	}

	private void DrawRowImage( InventoryRow row, Rect imgRect ) {
		// Hidden items get a 95%-opaque black tint and skip the glow; otherwise any glow is drawn
		// first under its glow colour. Dimmed rows are then tinted grey, and GUI.color is always
		// restored before returning.
		Color defColor = GUI.color;
		if( row.item != null && row.item.hidden ) {
			GUI.color = new Color( 0f, 0f, 0f, 0.95f );
		}
		else if( row.glowImg != null ) {
			GUI.color = row.glowColor;
			GUI.DrawTexture( imgRect, row.glowImg );
			GUI.color = defColor;
		}
		if( row.dimmed ) {
			GUI.color = dimColor;
		}
		if( row.img != null ) {
			GUI.DrawTexture( imgRect, row.img );
		}
		GUI.color = defColor;
	}

	private void RowTapped( InventoryRow row ) {
		// Only rows with a pickaxe or an item are buttons, so when no pickaxe is set, row.item is
		// not null here.
		if( row.pickaxe.HasValue ) {
			Pickaxe pick = row.pickaxe.Value;
			// Whether the pickaxe is locked is read at tap time, not taken from the row text.
			if( PickaxeController.IsUnlocked( pick ) ) {
				ResourceManager.PopupViewController.ShowPopup( new PickaxeInfoPopup( pick ) );
			}
			else {
				ResourceManager.PopupViewController.ShowPopup( new PickaxeLockedPopup( pick, PickaxeController.GetPickaxeTexture( pick ) ) );
			}
		}
		else {
			ResourceManager.PopupViewController.ShowPopup( new GearInfoPopup( row.item ) );
		}
	}
}
