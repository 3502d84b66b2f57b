using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Welcome-back screen for a long time away: shows the picks and the blocks the idle miners
/// collected and pays them out on Collect (or at once when the app goes away again).
/// </summary>
public class ReturnRewardGUI : MonoBehaviour
{
    // Shorter absences are paid straight away by GameData.HandleIdlePPSgain.
    private const int MIN_SECONDS_TO_SHOW = 900;
    private const int MAX_BLOCKS_SHOWN = 6;

    public static bool RewardGUIActive { get; private set; }
    private static ReturnRewardGUI instance;

    private double picksEarned;
    private Struts.Biomes rewardBiome;
    // Null until the worker has counted them (and when it counted none).
    private Dictionary<BlockIndex, int> blocksEarned;
    private bool blocksCounted;
    private bool redeemed;
    private bool cancelled;
    private bool closing;
    private bool introAnimations = true;

    private LTRect rBackground;
    private LTRect rTitle;
    private LTRect rMessage;
    private LTRect rPicks;
    private LTRect rBlocks;
    private LTRect rBtn;
    private GUIStyle titleStyle;
    private GUIStyle textStyle;
    private GUIStyle countStyle;
    private string title = "Welcome Back!";
    private string message;
    private string picksText;
    private string buttonStr = "Collect";

    public static bool EnoughSecondsToShow(int seconds)
    {
        return seconds >= MIN_SECONDS_TO_SHOW;
    }

    public static void CreateReward(int seconds, Struts.Biomes biome)
    {
        // A reward still on screen is paid before the new one replaces it.
        if (RewardGUIActive) NewSessionReturnCloseUI();

        GameObject go = new GameObject("ReturnReward");
        instance = go.AddComponent<ReturnRewardGUI>();
        instance.Setup(seconds, biome);
    }

    /// <summary>
    /// The app is going to the background: pay now so the save that follows holds the reward.
    /// </summary>
    public static void EnteringBackgroundRedeem()
    {
        if (instance == null) return;
        instance.Redeem();
        instance.Close(false);
    }

    /// <summary>
    /// A new long absence ended while the old screen was still up: the old reward is paid and the
    /// screen closed so the new one can show.
    /// </summary>
    public static void NewSessionReturnCloseUI()
    {
        EnteringBackgroundRedeem();
    }

    /// <summary>
    /// A cloud save is replacing the game: the reward belongs to the replaced data and is dropped.
    /// </summary>
    public static void CloudLoadOverideClose()
    {
        if (instance == null) return;
        instance.cancelled = true;
        instance.Close(false);
    }

    private void Setup(int seconds, Struts.Biomes biome)
    {
        RewardGUIActive = true;
        rewardBiome = biome;
        picksEarned = seconds * GameData.picksPS;
        picksText = "+" + GUIUtil.SuffixifyDoubleWithComma(picksEarned) + " picks";
        message = "You were away for " + AwayString(seconds) + ".\nYour miners kept digging in the " + rewardBiome + ":";

        GameData.currentBiome.BackgroundBlocks(seconds, OnBlocksCounted);

        rBackground = new LTRect(Screen.width * 0.08f, Screen.height * 0.2f, Screen.width * 0.84f, Screen.height * 0.55f, 0f);
        float pad = rBackground.height * 0.04f;
        rTitle = new LTRect(rBackground.x, rBackground.y + pad, rBackground.width, rBackground.height * 0.12f, 0f);
        rMessage = new LTRect(rBackground.x + rBackground.width * 0.05f, rTitle.rect.yMax, rBackground.width * 0.9f, rBackground.height * 0.18f, 0f);
        rPicks = new LTRect(rBackground.x, rMessage.rect.yMax + pad, rBackground.width, rBackground.height * 0.12f, 0f);
        rBlocks = new LTRect(rBackground.x + rBackground.width * 0.05f, rPicks.rect.yMax + pad, rBackground.width * 0.9f, rBackground.height * 0.22f, 0f);
        rBtn = new LTRect(rBackground.x + rBackground.width * 0.2f, rBackground.rect.yMax - rBackground.height * 0.18f, rBackground.width * 0.6f, rBackground.height * 0.13f, 0f);

        titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        titleStyle.alignment = TextAnchor.MiddleCenter;
        titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, title, new Vector2(rTitle.width * 0.7f, rTitle.height * 0.8f));
        textStyle = new GUIStyle(titleStyle);
        textStyle.fontSize = GUIUtil.FontSizeCalc(textStyle, message, new Vector2(rMessage.width, rMessage.height));
        countStyle = new GUIStyle(titleStyle);
        countStyle.alignment = TextAnchor.LowerRight;
        countStyle.fontSize = textStyle.fontSize;
    }

    private static string AwayString(int seconds)
    {
        int hours = seconds / 3600;
        int minutes = (seconds % 3600) / 60;
        return hours > 0 ? hours + "h " + minutes + "m" : minutes + " minutes";
    }

    private void OnBlocksCounted(Dictionary<BlockIndex, int> blocks)
    {
        blocksEarned = blocks;
        blocksCounted = true;
        // Counted after the reward was already paid: the blocks go straight in.
        if (redeemed && !cancelled) AddBlocks();
    }

    private void Redeem()
    {
        if (redeemed || cancelled) return;
        redeemed = true;
        GameData.EarnPicks(picksEarned);
        ResourceManager.GUI_pointsHUD.displayPickPlus(((int)picksEarned).ToString(), true, false);
        if (blocksCounted) AddBlocks();
    }

    private void AddBlocks()
    {
        if (blocksEarned == null) return;
        int counter = 1;
        foreach (KeyValuePair<BlockIndex, int> b in blocksEarned)
        {
            GameData.AddBlockToInventory(b.Key, b.Value);
            ResourceManager.inventoryPop.AddPopWithDelay(ResourceManager.GetBlockInventoryTexture(b.Key), counter * 0.5f);
            counter++;
        }
        blocksEarned = null;
    }

    void OnGUI()
    {
        if (closing && rBackground.alpha == 0) return;
        GUI.depth = 2;

        if (introAnimations)
        {
            introAnimations = false;
            foreach (LTRect r in new LTRect[] { rBackground, rTitle, rMessage, rPicks, rBlocks, rBtn })
            {
                LeanTween.alpha(r, 1.0f, 0.5f).setEase(LeanTweenType.easeOutSine);
            }
        }

        GUI.DrawTexture(rBackground.rect, ResourceManager.black95Pixel);
        GUI.Box(rBackground.rect, GUIContent.none, ResourceManager.whiteBorder80);
        GUI.Label(rTitle.rect, title, titleStyle);
        GUI.Label(rMessage.rect, message, textStyle);
        GUI.Label(rPicks.rect, picksText, titleStyle);

        if (!blocksCounted)
        {
            GUI.Label(rBlocks.rect, "Counting blocks...", textStyle);
        }
        else if (blocksEarned == null)
        {
            GUI.Label(rBlocks.rect, redeemed ? "" : "No blocks this time", textStyle);
        }
        else
        {
            float size = Mathf.Min(rBlocks.height, rBlocks.width / MAX_BLOCKS_SHOWN);
            int i = 0;
            foreach (KeyValuePair<BlockIndex, int> b in blocksEarned)
            {
                if (i >= MAX_BLOCKS_SHOWN) break;
                Rect cell = new Rect(rBlocks.rect.x + i * size, rBlocks.rect.y, size * 0.9f, size * 0.9f);
                GUI.DrawTexture(cell, ResourceManager.GetBlockInventoryTexture(b.Key));
                GUI.Label(cell, b.Value.ToString(), countStyle);
                i++;
            }
        }

        GUI.DrawTexture(rBtn.rect, ResourceManager.buttonTexture);
        GUI.Label(rBtn.rect, buttonStr, titleStyle);

        if (!closing)
        {
            if (rBtn.alpha == 1.0f && GUI.Button(rBtn.rect, GUIContent.none, GUIStyle.none))
            {
                Redeem();
                Close(true);
            }
            // Everything else on screen waits until the reward is collected.
            GUI.Button(new Rect(0, 0, Screen.width, Screen.height), GUIContent.none, GUIStyle.none);
        }
    }

    void OnDestroy()
    {
        // Destroyed with its scene without being closed: nothing is on screen any more.
        if (instance == this)
        {
            instance = null;
            RewardGUIActive = false;
        }
    }

    private void Close(bool animate)
    {
        if (closing) return;
        closing = true;
        RewardGUIActive = false;
        if (instance == this) instance = null;
        if (animate)
        {
            foreach (LTRect r in new LTRect[] { rTitle, rMessage, rPicks, rBlocks, rBtn })
            {
                LeanTween.alpha(r, 0.0f, 0.4f).setEase(LeanTweenType.easeOutSine);
            }
            LeanTween.alpha(rBackground, 0.0f, 0.4f).setEase(LeanTweenType.easeOutSine).setOnComplete(() => Destroy(gameObject));
        }
        else
        {
            rBackground.alpha = 0;
            Destroy(gameObject);
        }
    }
}
