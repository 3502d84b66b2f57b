/*
 * Builds a detail card for one gear item: an image on the left, and on the right a name above a
 * PPS or description line. When the item's level is above 1, a smaller image gets a "Level N"
 * caption beneath it. The constructor picks the text from the item type and GameData, lays out
 * LTRects inside mainGUI.MainGUIArea, fits the fonts and stores the rects in the inherited
 * animation fields. DrawView draws the card every frame, overlays the hidden or locked states, and
 * closes the popup on a tap anywhere once the background's alpha is above 0.1.
 */
using UnityEngine;
using System.Collections.Generic;

public class GearInfoPopup : PopupView
{
	/// <summary>
	/// Covers the whole screen for the invisible close button, unlike the card rects, which are
	/// sized from MainGUIArea.
	/// </summary>
	private readonly Rect screenRect;
	/// <summary>
	/// Stays at its default ImgTitleSubtitle unless a level above 1 is found.
	/// </summary>
	private layoutConfig activeLayout;
	private GearInventoryScrollView.GearItem gearInfo;

	private LTRect backgroundRect;
	private LTRect imgRect;
	private LTRect underImgRect;
	private LTRect titleRect;
	private LTRect underTitleRect;
	private LTRect centerLock;

	private string label = string.Empty;
	private string imgLabl = string.Empty;
	private string ppsLabel = string.Empty;

	private Color darkOverlay;
	private Color whiteOverlay;

	private GUIStyle titleStyle;
	private GUIStyle ppsStyle;
	private GUIStyle underImgStyle;

	private Texture2D lockTex, qMarkTex;

	private enum layoutConfig
	{
		ImgTitleSubtitle = 0,
		ImgWsubTitleSubtitle = 1,
		ImgTitleBigSubtitle = 2,
	}

	public GearInfoPopup(GearInventoryScrollView.GearItem item) : base()
	{
		gearInfo = item;
		switch (gearInfo.iType)
		{
		case Struts.ItemType.Equipment:
			label = PPSGear.GetName((Struts.PPSEquipment)gearInfo.itemIndex);
			int lvl = GameData.ppsEquipmentLevels[gearInfo.itemIndex];
			// Stored levels below 1 are shown and rated as level 1. A stored 3 gives "Level 3" and
			// switches to the captioned layout.
			lvl = (lvl < 1) ? 1 : lvl;
			if (lvl > 1)
			{
				activeLayout = layoutConfig.ImgWsubTitleSubtitle;
				imgLabl = "Level " + lvl;
			}
			ppsLabel = PPSGear.GetPPSrateForItem((Struts.PPSEquipment)gearInfo.itemIndex, lvl) + " PPS";
			break;
		case Struts.ItemType.BiomeSpecific:
			label = Translation.GetLocString((Struts.BiomeItem)gearInfo.itemIndex);
			int lvlB = GameData.biomeItems[gearInfo.itemIndex];
			lvlB = (lvlB < 1) ? 1 : lvlB;
			if (lvlB > 1)
			{
				activeLayout = layoutConfig.ImgWsubTitleSubtitle;
				imgLabl = "Level " + lvlB;
			}
			// AsteroidKey shows "???" instead of a rate.
			if (gearInfo.itemIndex == (int)Struts.BiomeItem.AsteroidKey)
			{
				ppsLabel = "???";
			}
			else
			{
				ppsLabel = PPSBiomeItems.GetPPSrateForItem((Struts.BiomeItem)gearInfo.itemIndex, lvlB) + " PPS";
			}
			break;
		case Struts.ItemType.Treasure:
			label = Translation.GetLocString((Struts.ChestTreasure)gearInfo.itemIndex);
			// Locked treasures get no subtitle text. Unlocked ones show their strength as a
			// percent, so 0.5 becomes "+50% PPS".
			if (gearInfo.unlocked)
			{
				ppsLabel = "+" + (Struts.getTreasureStrength((Struts.ChestTreasure)gearInfo.itemIndex) * 100.0) + "% PPS";
			}
			break;
		case Struts.ItemType.SeasonalItem:
			label = Translation.GetLocString((Struts.SeasonalItem)gearInfo.itemIndex);
			int itmCount = GameData.seasonalItemLevels[gearInfo.itemIndex];
			// The count both suffixes the name and multiplies the per-item strength: 3 items of
			// strength 5 show "Name x3" and "15 PPS". A count of 0 leaves the subtitle blank.
			if (itmCount > 1)
			{
				label = label + " x" + itmCount;
			}
			if (itmCount > 0)
			{
				ppsLabel = (Struts.getSeasonalItemStrength((Struts.SeasonalItem)gearInfo.itemIndex) * itmCount) + " PPS";
			}
			break;
		case Struts.ItemType.SeasonalTreasure:
			label = Translation.GetLocString((Struts.SeasonalTreasure)gearInfo.itemIndex);
			// GingerBreadMan always gets a fixed description instead of a percentage, whether it
			// is unlocked or not.
			if (gearInfo.itemIndex == (int)Struts.SeasonalTreasure.GingerBreadMan)
			{
				ppsLabel = "Empowers the Candy Pickaxe with Discovery";
				break;
			}
			if (gearInfo.unlocked)
			{
				ppsLabel = "+" + (Struts.getSeasonalTreasureStrength((Struts.SeasonalTreasure)gearInfo.itemIndex) * 100.0) + "% PPS";
				break;
			}
			break;
		case Struts.ItemType.Companion:
			label = Translation.GetLocString((Struts.PPSCompanion)gearInfo.itemIndex);
			int itmCountC = GameData.ppsCompanionLevels[gearInfo.itemIndex];
			if (itmCountC > 1)
			{
				label = label + " x" + itmCountC;
			}
			if (itmCountC > 0)
			{
				ppsLabel = (Struts.getPPSCompanionStrength((Struts.PPSCompanion)gearInfo.itemIndex) * itmCountC) + " PPS";
			}
			break;
		case Struts.ItemType.Special:
			var specIndx = (Struts.SpecialItem)gearInfo.itemIndex;
			var level = SpecialItems.ItemLevel(specIndx);
			label = SpecialItems.GetName(specIndx, level);
			ppsLabel = SpecialItems.GetSubLabel(specIndx, level, true);
			break;
		default:
			label = "???";
			break;
		}

		List<LTRect> animationRect = new List<LTRect>();
		
		// The card height equals the image diameter, and the image is 80% of it, leaving a 10%
		// margin above and below.
		float imgDiameter = mainGUI.MainGUIArea.height * 0.14f;
		float imgSize = imgDiameter * 0.8f;

		screenRect = new Rect(0f, 0f, Screen.width, Screen.height);
		
		Vector2 bgSize = new Vector2(mainGUI.MainGUIArea.width * 0.8f, imgDiameter);
		backgroundRect = new LTRect((mainGUI.MainGUIArea.width - bgSize.x) / 2.0f, (mainGUI.MainGUIArea.height - bgSize.y) / 2.0f,
		                            bgSize.x, bgSize.y, 0f);
		
		// Three horizontal paddings share 10% of the card width: one left of the image, one
		// between image and text, one right of the text.
		float xPadding = backgroundRect.width * 0.1f / 3.0f;
		imgRect = new LTRect(backgroundRect.x + xPadding, backgroundRect.y + ((imgDiameter - imgSize) / 2f),
		                     imgSize, imgSize, 0f);

		titleRect = new LTRect(imgRect.rect.xMax + xPadding, imgRect.y,
		                       backgroundRect.width - xPadding * 3.0f - imgSize, imgSize * 0.55f, 0);
		// Example with MainGUIArea 600 x 1000: card 480 x 140 at (60, 430), xPadding 16, image 112
		// square at (76, 444), title 320 x 61.6 at (204, 444). The 64.4 gap below the title gives
		// a yPadding of about 21.25, used both for the gap and for the subtitle height.
		float yPadding = (backgroundRect.rect.yMax - titleRect.rect.yMax) * 0.33f;
		underTitleRect = new LTRect(titleRect.x, titleRect.rect.yMax + yPadding,
		                            titleRect.width, yPadding, 0);
		
		titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
		titleStyle.alignment = TextAnchor.LowerCenter;
		// Taking the smaller of the two fits caps short names at the size "Wooden Axe" would get,
		// while long names still shrink to fit.
		titleStyle.fontSize = Mathf.Min(GUIUtil.FontSizeCalc(titleStyle, label, new Vector2(titleRect.width, titleRect.height * 0.8f)),
		                                GUIUtil.FontSizeCalc(titleStyle, "Wooden Axe", new Vector2(titleRect.width, titleRect.height * 0.8f)));
		
		ppsStyle = new GUIStyle(titleStyle);
		ppsStyle.alignment = TextAnchor.UpperCenter;
		ppsStyle.fontSize = GUIUtil.FontSizeCalc(ppsStyle, ppsLabel, new Vector2(underTitleRect.width, underTitleRect.height));

		switch (activeLayout)
		{
		case layoutConfig.ImgWsubTitleSubtitle:
			// The captioned layout shrinks the image to 75% of the diameter and pins it 4% from
			// the top to leave room for the caption. The title and subtitle keep the positions
			// computed above.
			imgSize = imgDiameter * 0.75f;
			yPadding = backgroundRect.height * 0.04f;
			xPadding = backgroundRect.width * 0.1f / 3.0f;
			imgRect = new LTRect(backgroundRect.x + xPadding, backgroundRect.y + yPadding,
			                     imgSize, imgSize, 0f);
			underImgRect = new LTRect(imgRect.x, imgRect.rect.yMax + (yPadding / 2.0f),
			                          imgSize, backgroundRect.height - imgSize - yPadding * 4.0f, 0f);
			animationRect.Add(underImgRect);
			underImgStyle = new GUIStyle(GUIUtil.baseTextStyle);
			underImgStyle.alignment = TextAnchor.UpperCenter;
			underImgStyle.fontSize = GUIUtil.FontSizeCalc(underImgStyle, imgLabl, new Vector2(underImgRect.width, underImgRect.height));
			break;
		case layoutConfig.ImgTitleBigSubtitle:
			titleRect.height = imgSize * 0.35f;
			underTitleRect = new LTRect(titleRect.x, titleRect.rect.yMax + yPadding / 2.0f, titleRect.width,
			                            backgroundRect.height - (titleRect.rect.height + yPadding * 1.5f), 0);
			titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, label, new Vector2(titleRect.width, titleRect.height));
			ppsStyle.alignment = TextAnchor.MiddleCenter;
			ppsStyle.fontSize = GUIUtil.FontSizeCalc(ppsStyle, ppsLabel, new Vector2(underTitleRect.width, underTitleRect.height));
			ppsStyle.clipping = TextClipping.Overflow;
			break;
		}

		// The lock is placed after the layout switch, so it centres on the final image rect at 70%
		// of its size.
		float lockSize = imgRect.height * 0.7f;
		centerLock = new LTRect(imgRect.x + (imgRect.width - lockSize) / 2f, imgRect.y + (imgRect.height - lockSize) / 2f,
		                        lockSize, lockSize, 0f);

		darkOverlay = new Color(0f, 0f, 0f, 0.95f);
		whiteOverlay = new Color(1f, 1f, 1f, 0.8f);
		lockTex = Resources.Load("Textures/GUI/lock") as Texture2D;
		qMarkTex = Resources.Load("Textures/GUI/qMark") as Texture2D;

		// In the captioned layout, underImgRect is already first in this list. Otherwise it stays
		// unset, and DrawView reads it only in that layout.
		animationRect.AddRange(new List<LTRect>(){ backgroundRect, imgRect, titleRect, underTitleRect, centerLock });

		popupJingle = ResourceManager.AudioLabel.DetailPopup;
		animationRects = animationRect.ToArray();

		animationSpeed = 0.15f;
		animationDistance = backgroundRect.height * 0.1f;
	}

	public override void DrawView ()
	{
		// A tap anywhere on the screen, the card included, closes the popup. It counts only once
		// backgroundRect's alpha, which starts at 0, is above 0.1.
		if (GUI.Button(screenRect, GUIContent.none, GUIStyle.none) && backgroundRect.alpha > 0.1f) {
			popUpComplete = true;
		}
		GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
		GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);
		switch (activeLayout)
		{
		case layoutConfig.ImgTitleSubtitle:
		case layoutConfig.ImgTitleBigSubtitle:
			GUI.Label(titleRect.rect, label, titleStyle);
			GUI.Label(underTitleRect.rect, ppsLabel, ppsStyle);
			break;
		case layoutConfig.ImgWsubTitleSubtitle:
			GUI.Label(titleRect.rect, label, titleStyle);
			GUI.Label(underTitleRect.rect, ppsLabel, ppsStyle);
			GUI.Label(underImgRect.rect, imgLabl, underImgStyle);
			break;
		}

		if (gearInfo.hidden)
		{
			// Hidden items draw the image almost black as a silhouette, put a translucent question
			// mark over it, and restore GUI.color before dimming the whole card.
			var defCol = GUI.color;
			GUI.color = darkOverlay;
			GUI.DrawTexture(imgRect.rect, gearInfo.Img);
			GUI.color = whiteOverlay;
			GUI.DrawTexture(centerLock.rect, qMarkTex);
			GUI.color = defCol;
			GUI.DrawTexture(backgroundRect.rect, ResourceManager.black60Pixel);
		}
		else
		{
			// The glow texture is tinted with GlowColor and drawn before the image, so the image
			// is painted over it.
			if (gearInfo.GlowImg != null)
			{
				var defCol = GUI.color;
				GUI.color = gearInfo.GlowColor;
				GUI.DrawTexture(imgRect.rect, gearInfo.GlowImg);
				GUI.color = defCol;
			}
			GUI.DrawTexture(imgRect.rect, gearInfo.Img);
			if (!gearInfo.unlocked)
			{
				// The dim layer is drawn after the labels, so locked items darken the text as well
				// as the image, and the lock icon then goes on top.
				GUI.DrawTexture(backgroundRect.rect, ResourceManager.black60Pixel);
				GUI.DrawTexture(centerLock.rect, lockTex);
			}
		}
	}
}
