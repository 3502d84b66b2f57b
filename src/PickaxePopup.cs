using UnityEngine;

/// <summary>
/// Shared card of PickaxeInfoPopup and PickaxeLockedPopup: the pickaxe image beside its name and a
/// subtitle, an info text below, and a row of two buttons (left, right). A tap outside closes it.
/// </summary>
public abstract class PickaxePopup : PopupView
{
	protected Pickaxe pick;

	protected LTRect backgroundRect;
	protected LTRect leftButton;
	protected LTRect rightButton;
	LTRect imgRect;
	LTRect nameRect;
	LTRect subtitleRect;
	LTRect infoRect;

	string pickName;
	protected string subtitle;
	string info;
	Texture2D img;

	GUIStyle nameStyle;
	protected GUIStyle subtitleStyle;
	GUIStyle infoStyle;
	protected GUIStyle buttonStyle;
	GUIStyle costStyle;
	protected Texture2D buttonTex;

	private int errorCount = 0;

	protected PickaxePopup(Pickaxe pickaxe, Texture2D image, string subtitleText, string infoText)
	{
		pick = pickaxe;
		img = image;
		pickName = PickaxeController.GetName(pick);
		subtitle = subtitleText;
		info = infoText;

		Vector2 size = new Vector2(mainGUI.MainGUIArea.width * 0.86f, mainGUI.MainGUIArea.height * 0.46f);
		backgroundRect = new LTRect((mainGUI.MainGUIArea.width - size.x) * 0.5f, (mainGUI.MainGUIArea.height - size.y) * 0.5f, size.x, size.y, 0f);
		float pad = backgroundRect.height * 0.04f;
		float imgSize = backgroundRect.height * 0.26f;
		imgRect = new LTRect(backgroundRect.x + pad, backgroundRect.y + pad, imgSize, imgSize, 0f);
		float textX = imgRect.rect.xMax + pad;
		float textWidth = backgroundRect.rect.xMax - pad - textX;
		nameRect = new LTRect(textX, imgRect.y, textWidth, imgSize * 0.45f, 0f);
		subtitleRect = new LTRect(textX, nameRect.rect.yMax, textWidth, imgSize * 0.55f, 0f);
		infoRect = new LTRect(backgroundRect.x + pad, imgRect.rect.yMax + pad, backgroundRect.width - pad * 2f, backgroundRect.height * 0.38f, 0f);
		float buttonWidth = (backgroundRect.width - pad * 3f) * 0.5f;
		leftButton = new LTRect(backgroundRect.x + pad, infoRect.rect.yMax + pad, buttonWidth, backgroundRect.rect.yMax - infoRect.rect.yMax - pad * 2f, 0f);
		rightButton = new LTRect(leftButton.rect.xMax + pad, leftButton.y, buttonWidth, leftButton.height, 0f);
		CalcOutsideRects(backgroundRect.rect);

		nameStyle = FittedStyle(pickName, new Vector2(nameRect.width, nameRect.height * 0.8f));
		nameStyle.alignment = TextAnchor.MiddleLeft;
		subtitleStyle = FittedStyle(subtitle, new Vector2(subtitleRect.width, subtitleRect.height * 0.8f));
		subtitleStyle.alignment = TextAnchor.MiddleLeft;
		subtitleStyle.richText = true;
		infoStyle = FittedStyle(info, new Vector2(infoRect.width * 0.95f, infoRect.height * 0.95f));
		infoStyle.richText = true;
		buttonStyle = FittedStyle("Upgrade", new Vector2(leftButton.width * 0.6f, leftButton.height * 0.35f));
		costStyle = new GUIStyle(buttonStyle);
		costStyle.alignment = TextAnchor.MiddleLeft;
		buttonTex = ResourceManager.smallButtonTexture;

		popupJingle = ResourceManager.AudioLabel.DetailPopup;
		animationRects = new LTRect[] { backgroundRect, imgRect, nameRect, subtitleRect, infoRect, leftButton, rightButton };
		animationDistance = backgroundRect.height * 0.1f;
	}

	/// <summary>
	/// Draws the two buttons and acts on their taps.
	/// </summary>
	protected abstract void DrawButtons();

	public override void DrawView()
	{
		if (ButtonOutsideRects() && backgroundRect.alpha > 0.7f)
		{
			popUpComplete = true;
		}

		DrawBackground(backgroundRect);
		GUI.DrawTexture(imgRect.rect, img);
		GUI.Label(nameRect.rect, pickName, nameStyle);
		GUI.Label(subtitleRect.rect, subtitle, subtitleStyle);
		GUI.Label(infoRect.rect, info, infoStyle);
		DrawButtons();
	}

	/// <summary>
	/// A button with its label over the block it costs and the count: the cost alone when
	/// affordable, else "have/cost" in dark red. True when tapped once faded in.
	/// </summary>
	protected bool DrawCostButton(LTRect button, string label, BlockIndex block, int cost)
	{
		int has = block == BlockIndex.Runic ? RunicDust.GetRunic() : GameData.activeBlockInventory[(int)block];
		Rect r = button.rect;
		GUI.DrawTexture(r, buttonTex);
		GUI.Label(new Rect(r.x, r.y, r.width, r.height * 0.5f), label, buttonStyle);
		float icon = r.height * 0.4f;
		Rect iconRect = new Rect(r.x + r.width * 0.12f, r.y + r.height * 0.5f, icon, icon);
		GUI.DrawTexture(iconRect, ResourceManager.GetBlockInventoryTexture(block));
		costStyle.normal.textColor = has >= cost ? Color.white : ResourceManager.darkred;
		GUI.Label(new Rect(iconRect.xMax + icon * 0.2f, iconRect.y, r.xMax - iconRect.xMax - icon * 0.2f, icon), has >= cost ? cost.ToString() : has + "/" + cost, costStyle);
		return GUI.Button(r, GUIContent.none, GUIStyle.none) && button.alpha == 1f;
	}

	/// <summary>
	/// After a failed purchase: every fifth failure points to where the block comes from.
	/// </summary>
	protected void PurchaseFailed(BlockIndex block)
	{
		errorCount++;
		if (errorCount >= 5)
		{
			errorCount = 0;
			ResourceManager.PopupViewController.ShowPopup(new FlybyPopup(block, 2.5f), true);
		}
	}

	/// <summary>
	/// Info lines joined with blank lines, skipping empty ones.
	/// </summary>
	protected static string JoinLines(params string[] lines)
	{
		string joined = string.Empty;
		foreach (string line in lines)
		{
			if (!string.IsNullOrEmpty(line))
			{
				joined += (joined.Length > 0 ? "\n\n" : string.Empty) + line;
			}
		}
		return joined;
	}
}
