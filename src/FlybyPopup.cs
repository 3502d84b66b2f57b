/*
 * Shows a full-screen darkened overlay while a title and message slide in from the right, drift
 * slowly left and slide off, and then marks the popup complete. One constructor builds a "not
 * enough" message from a block type and may flag a menu redirect; the other takes any title and
 * message. Both go through CommonSetup, which fixes text, layout and fonts and sets
 * customAnimations. CustomAnimations starts a coroutine that schedules the tweens and ends in
 * FinishPopup, which may switch to the runic or chest menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FlybyPopup : PopupView
{
	LTRect backgroundRect;
	LTRect titleRect;
	LTRect messageRect;
	
	string title;
	string message;
	
	GUIStyle titleStyle;
	GUIStyle messageStyle;
	
	float duration;

	bool runicRedirect = false;
	bool chestRedirect = false;
	
	public FlybyPopup(BlockIndex block, float popupDuration = 2.5f) : base()
	{
		// Runic shortages redirect to the runic menu. The four blocks below get a where-to-find
		// hint and no redirect. Every other block redirects to the chest menu.
		if (block == BlockIndex.Runic)
		{
			CommonSetup("Oh noes!", "You do not have enough\n\nRunic for this!\n\n\nCheck the Runic Store!", popupDuration);
			runicRedirect = true;
		}
		else if (block == BlockIndex.GunPowder || block == BlockIndex.TumbleWeed || block == BlockIndex.StarfishShard ||
		         block == BlockIndex.AsteroidShard)
		{
			string lockedItem = Inventory.getName(Inventory.GetInventoryIndexForBlock(block));
			string hintMsg = (block == BlockIndex.GunPowder) ? ("Hunt for Creeps!") : (block == BlockIndex.TumbleWeed) ?
				("Look for Tumbleweeds\nin the Mesa!") : (block == BlockIndex.StarfishShard) ? ("Look for Starfish\nin the Ocean!") :
					("Look for Asteroids\non the Moon!");
			CommonSetup("Oh noes!", "You do not have enough\n\n" + lockedItem + " for this!\n\n\n" + hintMsg, popupDuration);
		}
		else
		{
			string lockedBlock = Inventory.getName(Inventory.GetInventoryIndexForBlock(block));
			CommonSetup("Oh noes!", "You do not have enough\n\n" + lockedBlock + " for this!\n\n\nTry buying a Chest!", popupDuration);
			chestRedirect = true;
		}
	}
	
	public FlybyPopup(string popupTitle, string popupMessage, float popupDuration = 2.5f) : base()
	{
		CommonSetup(popupTitle, popupMessage, popupDuration);
	}
	
	void CommonSetup(string popupTitle, string popupMessage, float popupDuration)
	{
		title = popupTitle;
		message = popupMessage;
		duration = popupDuration;
		
		backgroundRect = new LTRect(0, 0, Screen.width, Screen.height, 0f);
		// The text starts half a screen past the right edge (x = 1.5 × width), already at alpha 1,
		// so only the horizontal moves bring it into view.
		titleRect = new LTRect(Screen.width * 1.5f, 
		                       Screen.height * 0.4f, Screen.width, Screen.height * 0.2f, 1f);
		messageRect = new LTRect(Screen.width * 1.5f, 
		                         Screen.height * 0.55f, Screen.width, Screen.height * 0.2f, 1f);
		
		titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
		titleStyle.alignment = TextAnchor.UpperCenter;
		// Fonts are fitted to 40% (title) and 70% (message) of the full-width rects, so the text
		// stays well inside the screen once it has moved in.
		titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, title, new Vector2(titleRect.width * 0.4f, titleRect.height));
		
		messageStyle = new GUIStyle(titleStyle);
		messageStyle.fontSize = GUIUtil.FontSizeCalc(messageStyle, message, new Vector2(messageRect.width * 0.7f, messageRect.height));
		
		customAnimations = true;
	}
	
	public override void DrawView()
	{
		GUI.DrawTexture(backgroundRect.rect, ResourceManager.black60Pixel);
		
		GUI.Label(titleRect.rect, title, titleStyle);
		GUI.Label(messageRect.rect, message, messageStyle);
	}
	
	public override void CustomAnimations()
	{
		ResourceManager.gameLogic.StartCoroutine(customAnimationsRoutine());
	}
	
	IEnumerator customAnimationsRoutine()
	{
		ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.FlyBy);
		
		// The background was created at alpha 0 and fades to full within 0.1 s.
		LeanTween.alpha(backgroundRect, 1f, 0.1f).setEase(LeanTweenType.easeInOutCubic);
		
		// Timings after this wait, with the default 2.5 s duration: entry runs 0.1–0.4 s, the slow
		// drift 0.25–2.75 s and the exit 2.7–3.0 s.
		yield return new WaitForSeconds(0.25f);
		Vector2 inPos = new Vector2(Screen.width * 0.06f, titleRect.y);
		LeanTween.move(titleRect, inPos, 0.3f).setEase(LeanTweenType.easeOutCubic).setDelay(0.1f);
		LeanTween.move(messageRect, new Vector2(inPos.x, messageRect.y), 0.3f).setEase(LeanTweenType.easeOutCubic).setDelay(0.1f);
		
		Vector2 acrossPos = new Vector2(-Screen.width * 0.06f, titleRect.y);
		// The drift covers only 12% of the screen width across the whole duration, which leaves
		// the text readable while it moves.
		LeanTween.move(titleRect, acrossPos, duration).setDelay(0.25f);
		LeanTween.move(messageRect, new Vector2(acrossPos.x, messageRect.y), duration).setDelay(0.25f);
		
		Vector2 endPos = new Vector2(-Screen.width * 1.5f, titleRect.y);
		LeanTween.move(titleRect, endPos, 0.3f).setEase(LeanTweenType.easeInCubic).setDelay(duration + 0.2f);
		// Only the message's exit tween calls FinishPopup, so completion follows the last
		// scheduled move.
		LeanTween.move(messageRect, new Vector2(endPos.x, messageRect.y), 0.3f).setEase(LeanTweenType.easeInCubic)
			.setDelay(duration + 0.2f).setOnComplete(FinishPopup);
	}
	
	void FinishPopup()
	{
		// Completion is flagged before any menu switch. The runic check comes first, and the
		// constructors never set both flags.
		popUpComplete = true;
		
		if (runicRedirect)
		{
			ResourceManager.mainGUI.switchToRunicMenu();
		}
		else if (chestRedirect)
		{
			ResourceManager.mainGUI.switchToChestMenu();
		}
	}
}
