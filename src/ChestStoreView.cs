/*
 * Lays out and draws a store panel with two chest purchase buttons, an info button and a
 * free-picks ad button, and sends each tap to purchase, popup or ad logic. The constructor
 * computes every rectangle as a fraction of the window rect, loads textures and sizes fonts once.
 * updateData refreshes the small-chest cost text, the large-chest price, the daily-reward flag and
 * the sale badge animation from GameData. DrawWindow runs on each GUI pass to paint everything and
 * handle taps. The small-chest parts are LTRect objects so LeanTween can shake them, and a shake
 * turns localGUIenabled off until a coroutine turns it back on 0.2 seconds later.
 */
using System;
using UnityEngine;

public class ChestStoreView
{
  #region Dependencies

  /// <summary>
  /// Bounds of the whole panel. Every layout rect is derived from it once in the constructor, so
  /// assigning it later moves nothing.
  /// </summary>
  public Rect windowRect;

  #region Rects
  // Positioning & layout
  #region Cheat rects
  private LTRect smallChestBuyRect, smallChestTitleRect, smallChestTitleRect_shadow,
                 smallChestCostRect, smallChestCostRect_shadow;
  /// <summary>
  /// These are plain Rects, so tweens can't move them. Each _shadow rect is its partner shifted
  /// right and down by shadowOffset.
  /// </summary>
  private Rect bigChestBuyRect, bigChestRunicRect,
               bigChestTitleRect, bigChestTitleRect_shadow,
               bigChestCostRect, bigChestCostRect_shadow,
               videoAdRect, videoAdRect_shadow;
  /// <summary>
  /// Stays null until the chest breadcrumb first shows. DrawWindow then builds it once and starts
  /// its tween, and later frames reuse the same animated rect.
  /// </summary>
  private LTRect rBreadcrumbContainer;
  /// <summary>
  /// The tap target for the info popup; InfoImgRect is the smaller icon drawn inside it.
  /// </summary>
  private Rect InfoRect;
  private Rect InfoImgRect;

  #endregion

  #region Art/Text

  /// <summary>
  /// DrawWindow picks between these two each frame, using AdButtonImgReward while
  /// dailyRewardAvailable is true.
  /// </summary>
  private Texture2D AdButtonImg;
  private Texture2D AdButtonImgReward;
  private Texture2D smallChestImg, bigChestImg, infoImg, RunicImg;
  
  private string videoAdText, sChestTitle, bChestTitle, bChestCost, sChestCost;

  private Texture2D SaleImg;
  #endregion

  /// <summary>
  /// buttonText is the base style. The title and small-chest styles are copies of it, and the runic
  /// styles copy smChestText, so each copy keeps its own font size once it has been cloned.
  /// </summary>
  private GUIStyle buttonText, buttonTextBlack;
  private GUIStyle titleText, titleTextBlack;
  private GUIStyle smChestText, smChestTextShadow;
  private GUIStyle runicCostText, runicTextShadow;

  #endregion Rects


  #endregion Dependencies

  /// <summary>
  /// Static, so every instance shares it. showAd clears it and a delayed callback sets it back
  /// after 0.2 seconds; a tap inside that window plays an error sound instead of starting another
  /// ad.
  /// </summary>
  public static bool adButtonEnabled = true;
  /// <summary>
  /// False while a shake plays, so a failed tap in that time gets no extra sound or shake and
  /// shakes don't stack.
  /// </summary>
  private bool localGUIenabled = true;
  private bool showAdsButton = true;

  /// <summary>
  /// Array of Rects used for shaking the Small chest store buttons
  /// </summary> 
  private LTRect[] sChestRects;

  private LTRect saleRect;
  /// <summary>
  /// Ids of the looping move and scale tweens on the sale badge, kept so a later updateData can
  /// cancel them before it starts new ones.
  /// </summary>
  private System.Collections.Generic.List<int> saleAnimationIDs = new System.Collections.Generic.List<int>();

  /// <summary>
  /// Counts failed small-chest taps; buySmallChest resets it and shows a popup on the tenth.
  /// </summary>
  private int errorCount;

  /// <summary>
  /// The sale badge's constructor position and size, which every sale animation moves and scales
  /// toward.
  /// </summary>
  private Vector2 finalXY;
  private Vector2 finalScale;
  
  /// <summary>
  /// Initialize the ChestStoreView class
  /// </summary>
  /// <param name="wRect">
  /// A <see cref="Rect"/>
  /// </param>
  public ChestStoreView(Rect wRect)
  {
    windowRect = wRect;
    const float shadowOffsetConstant = 0.005f;
    // For example, a window 1000 wide gives a 5-pixel shadow offset.
    float shadowOffset = wRect.width * shadowOffsetConstant;


    #region Cheat Rect Setup
    // The top inset uses window width, not height, so the chest sits the same distance from the
    // top and left edges. Margins and widths add up across the panel: 4% + 44% + 4% gap + 44% + 4%
    // = 100%.
    smallChestBuyRect = new LTRect(windowRect.x + windowRect.width * 0.04f,
                                   windowRect.y + windowRect.width * 0.04f,
                                   windowRect.width * 0.44f,
                                   windowRect.height * 0.65f);

   bigChestBuyRect = new Rect(windowRect.x + windowRect.width * 0.52f,
                                   windowRect.y + windowRect.width * 0.04f,
                                   windowRect.width * 0.44f,
                                   windowRect.height * 0.65f);


   // The title starts 7% of the window height below the chest's top edge.
   smallChestTitleRect = new LTRect(smallChestBuyRect.rect.x,
                                    smallChestBuyRect.rect.y + windowRect.height * 0.07f,
                                    smallChestBuyRect.rect.width,
                                    windowRect.height * 0.2f);

   smallChestTitleRect_shadow = new LTRect(smallChestTitleRect.rect.x + shadowOffset,
                                           smallChestTitleRect.rect.y + shadowOffset,
                                           smallChestTitleRect.rect.width,
                                           smallChestTitleRect.rect.height);

   // The cost text starts at 66.15% of the chest height and is 30.77% tall, so it ends at about
   // 96.9%, just above the chest's bottom edge.
   smallChestCostRect = new LTRect(smallChestBuyRect.rect.x,
                                   smallChestBuyRect.rect.y + smallChestBuyRect.height * 0.6615f,
                                   smallChestBuyRect.rect.width,
                                   smallChestBuyRect.height * 0.3077f);

    smallChestCostRect_shadow = new LTRect(smallChestCostRect.rect.x + shadowOffset,
                                           smallChestCostRect.rect.y + shadowOffset,
                                           smallChestCostRect.rect.width,
                                           smallChestCostRect.rect.height);
    
    // The five small-chest rects that buttonShake moves together; the shadow rects are separate
    // objects, so each keeps its offset while shaking.
    sChestRects = new LTRect[5];
    sChestRects[0] = smallChestBuyRect;
    sChestRects[1] = smallChestTitleRect;
    sChestRects[2] = smallChestTitleRect_shadow;
    sChestRects[3] = smallChestCostRect;
    sChestRects[4] = smallChestCostRect_shadow;



   bigChestTitleRect = new Rect(bigChestBuyRect.x,
                                    bigChestBuyRect.y + windowRect.height * 0.07f,
                                    bigChestBuyRect.width,
                                    windowRect.height * 0.2f);

   bigChestTitleRect_shadow = new Rect(bigChestTitleRect.x + shadowOffset,
                                           bigChestTitleRect.y + shadowOffset,
                                           bigChestTitleRect.width,
                                           bigChestTitleRect.height);

   // One fifth of the chest width, used both as the side of the runic icon and as the cost rect's
   // height.
   float chestCostWidth = bigChestBuyRect.width * 0.20f;
   // The icon spans 20% to 40% of the chest width and the cost text starts at 42.5%. For a chest
   // 400 wide, the icon covers x+80 to x+160 and the text starts at x+170, 80 tall.
   bigChestCostRect = new Rect(bigChestBuyRect.x + bigChestBuyRect.width * 0.425f,
                                   bigChestBuyRect.y + bigChestBuyRect.height * 0.7385f,
                                   bigChestBuyRect.width * 0.375f,
                                   chestCostWidth);

    bigChestCostRect_shadow = new Rect(bigChestCostRect.x + shadowOffset,
                                           bigChestCostRect.y + shadowOffset,
                                           bigChestCostRect.width,
                                           bigChestCostRect.height);
   // Raised by 5% of its size above the cost rect's top, so the icon lines up with the text.
   bigChestRunicRect = new Rect(bigChestBuyRect.x + bigChestBuyRect.width * 0.2f ,
                                   bigChestCostRect.y - chestCostWidth * 0.05f,
                                   chestCostWidth,
                                   chestCostWidth);


    // Centered across the panel (15% + 70% + 15%) and placed below the small chest by 9% of the
    // window width.
    videoAdRect = new Rect(windowRect.x + windowRect.width * 0.15f,
                           smallChestBuyRect.rect.yMax + windowRect.width * 0.09f,
                           windowRect.width * 0.7f,
                           windowRect.height * 0.15f);


    float saleWidth = bigChestBuyRect.width * 0.25f;
    // The sale badge hangs 25% of its width past the top-right corner of the big chest. Its alpha
    // starts at 0, so nothing shows until updateData fades it in. This layout is the target of
    // every sale animation.
    saleRect = new LTRect(bigChestBuyRect.xMax - (saleWidth * 0.75f),
                          bigChestBuyRect.y - (saleWidth * 0.25f),
                          saleWidth,
                          saleWidth,
                          0f);
    finalXY = new Vector2(saleRect.x, saleRect.y);
    finalScale = new Vector2(saleRect.width, saleRect.height);


    // A square one fifth of the chest width, flush with the chest's right edge and a tenth of its
    // size below the chest.
    float infoSize = bigChestBuyRect.width * 0.2f;
    InfoRect = new Rect(bigChestBuyRect.xMax - infoSize,
                        bigChestBuyRect.yMax + infoSize * 0.1f,
                        infoSize, infoSize);

    InfoImgRect = new Rect(InfoRect.x + infoSize * 0.04f,
                           InfoRect.y + infoSize * 0.02f,
                           infoSize * 0.7f, infoSize * 0.7f);
    
   videoAdRect_shadow = new Rect(videoAdRect.x + shadowOffset,
                                           videoAdRect.y + shadowOffset,
                                           videoAdRect.width,
                                           videoAdRect.height);
    
    #endregion


    #region Text
    videoAdText = "FREE PICKS";
    sChestTitle = "Small Chest";
    bChestTitle = "Large Chest";

    // Starts at the full price; updateData swaps in the sale price when a sale is on.
    bChestCost = GameData.CHEST_COST.ToString();
    // This is only a starting value. updateData rebuilds it and its font size whenever the cost
    // changes.
    sChestCost = GameData.currentSMChestCostText + "\npicks";
    #endregion

    #region Art
    AdButtonImg =  ResourceManager.buttonTexture;
    AdButtonImgReward = Resources.Load("Textures/GUI/bannerButton") as Texture2D;
    smallChestImg = Resources.Load("Textures/GUI/smallchest_button") as Texture2D;
    bigChestImg = Resources.Load("Textures/GUI/largechest_button") as Texture2D;
    infoImg = Resources.Load("Textures/GUI/info") as Texture2D;
    RunicImg = Resources.Load("Textures/Inventory/runic") as Texture2D;
    SaleImg = Resources.Load("Textures/GUI/sale") as Texture2D;

    #endregion

    #region Styling
    buttonText = new GUIStyle(GUIUtil.baseTextStyle);
    // Sized so that "FREE PICKS" fits in 60% by 65% of the ad rect. The styles cloned from this
    // one copy the size and then resize for their own text.
    buttonText.fontSize = GUIUtil.FontSizeCalc(buttonText, videoAdText, new Vector2(videoAdRect.width * 0.6f, videoAdRect.height * 0.65f));
    buttonText.alignment = TextAnchor.MiddleCenter;
    buttonText.clipping = TextClipping.Overflow;

    buttonTextBlack = new GUIStyle(buttonText);
    buttonTextBlack.normal.textColor = Color.black;

    titleText = new GUIStyle(buttonText);
    // Sized with the large-chest title in its rect and reused for the small title, since both
    // title rects share width and height.
    titleText.fontSize = GUIUtil.FontSizeCalc(titleText, bChestTitle, new Vector2(bigChestTitleRect.width * 0.85f, bigChestTitleRect.height * 0.85f));
    titleText.alignment = TextAnchor.UpperCenter;

    titleTextBlack = new GUIStyle(titleText);
    titleTextBlack.normal.textColor = Color.black;

    smChestText = new GUIStyle(buttonText);
    // Sized for the two-line cost text within 75% by 60% of the small cost rect.
    smChestText.fontSize = GUIUtil.FontSizeCalc(smChestText, sChestCost, new Vector2(smallChestCostRect.width * 0.75f, smallChestCostRect.height * 0.6f));
    smChestTextShadow = new GUIStyle(smChestText);
    smChestTextShadow.normal.textColor = Color.black;

    runicCostText = new GUIStyle(smChestText);
    // Left-aligned so the price sits right after the runic icon instead of being centered.
    runicCostText.alignment = TextAnchor.MiddleLeft;
    runicTextShadow = new GUIStyle(runicCostText);
    runicTextShadow.normal.textColor = Color.black;
    #endregion
  }
  
  /// <summary>
  /// Only ever set to true in this class; DrawWindow reads it to choose the ad button texture.
  /// </summary>
  public static bool dailyRewardAvailable;
  /// <summary>
  /// Needs the styles built in the constructor. Call it when the small-chest cost or the sale state
  /// in GameData changes, since DrawWindow only reads the cached strings.
  /// </summary>
  public void updateData()
  {
    sChestCost = GameData.currentSMChestCostText + "\npicks";
    // The font is recomputed because the cost text's length can change. The shadow and runic
    // styles were cloned earlier, so they have to be set to the same size by hand.
    smChestText.fontSize = GUIUtil.FontSizeCalc(smChestText, sChestCost, new Vector2(smallChestCostRect.width * 0.75f, smallChestCostRect.height * 0.6f));
    smChestTextShadow.fontSize = smChestText.fontSize;
    runicCostText.fontSize = smChestText.fontSize;
    runicTextShadow.fontSize = smChestText.fontSize;
    // Compares only the day of the year. For example, a last ad on day 45 and a current day of 46
    // sets the flag, while the same day number in another year does not.
    if (UnbiasedTime.Instance.UtcNow().DayOfYear != GameData.lastAdDayOfTheYear)
    {
      dailyRewardAvailable = true;
    }
    if (GameData.runicSaleEnabled)
    {
      bChestCost = GameData.CHEST_COST_SALE.ToString();
      #region Sale Animating
      //---------------- Cancel Tweens----------------
      if (saleAnimationIDs.Count > 0)
      {
        // Cancelling first stops the old ping-pong tweens from fighting the new ones over the
        // fresh saleRect.
        foreach (int id in saleAnimationIDs)
        {
          LeanTween.cancel(id);
        }
        saleAnimationIDs.Clear();
      }
      // The target is the constructor's layout, not the last run's saleRect, which a repeat call
      // finds shrunken mid-tween.
      float startScaleMultiplier = 0.78f;

      // Starts the badge at 78% size, centered on its final spot. A final 100x100 badge at
      // (300,50) starts as 78x78 at (311,61), because 100 × 0.22 / 2 = 11.
      saleRect = new LTRect(finalXY.x + (finalScale.x * (1 - startScaleMultiplier) / 2),
                                      finalXY.y + (finalScale.y * (1 - startScaleMultiplier) / 2),
                                      finalScale.x * startScaleMultiplier,
                                      finalScale.y * startScaleMultiplier,
                                      0f);

      
      // The move and scale tweens both last 0.8 seconds and ping-pong forever, so the badge pulses
      // between its start and final layout.
      saleAnimationIDs.Add(LeanTween.move(saleRect, finalXY, 0.8f)
                                    .setEase(LeanTweenType.easeOutCubic)
                                    .setLoopPingPong()
                                    .uniqueId);
      saleAnimationIDs.Add(LeanTween.scale(saleRect, finalScale, 0.8f)
                                    .setEase(LeanTweenType.easeOutCubic)
                                    .setLoopPingPong()
                                    .uniqueId);
      // Fades the new rect from alpha 0 to 1 over 2 seconds. DrawWindow skips the badge while
      // alpha is still 0.
      LeanTween.alpha(saleRect, 1.0f, 2f);
      #endregion
    }
    else
    {
      bChestCost = GameData.CHEST_COST.ToString();
    }
  }

  /// <summary>
  /// Draws the ChestStoreView window
  /// </summary>
  public void DrawWindow()
  {
    // The same depth is passed to IsGUIinteractable below, so the tap checks match this layer.
    GUI.depth = 5;
    

    #region GUI Base
    GUI.DrawTexture(smallChestBuyRect.rect, smallChestImg);
    GUI.DrawTexture(bigChestBuyRect, bigChestImg);
    GUI.DrawTexture(bigChestRunicRect, RunicImg);

    GUI.DrawTexture(InfoImgRect, infoImg);
    // The shadow label is drawn before the main label so the colored text lands on top of its
    // black copy.
    GUI.Label(smallChestTitleRect_shadow.rect,sChestTitle,titleTextBlack);
    GUI.Label(smallChestTitleRect.rect, sChestTitle, titleText);
    GUI.Label(smallChestCostRect_shadow.rect, sChestCost, smChestTextShadow);
    GUI.Label(smallChestCostRect.rect, sChestCost, smChestText);

    GUI.Label(bigChestTitleRect_shadow, bChestTitle, titleTextBlack);
    GUI.Label(bigChestTitleRect, bChestTitle, titleText);
    GUI.Label(bigChestCostRect_shadow, bChestCost, runicTextShadow);
    GUI.Label(bigChestCostRect, bChestCost, runicCostText);

     

    if (GameData.runicSaleEnabled)
    {
      if (saleRect.alpha > 0)
      {
        GUI.DrawTexture(saleRect.rect, SaleImg);
      }
    }

    //BREADCRUMBS
    if (ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled(BreadcrumbGUI.SpecialCrumbs.Chest))
    {
      if (rBreadcrumbContainer == null)
      {
        // A 1x1 point at the small chest's horizontal center, 35% of the way down, from which the
        // indicator rect is built.
        rBreadcrumbContainer = new LTRect(BreadcrumbGUI.IndicatorRectFromBounds(new Rect(smallChestBuyRect.rect.x + smallChestBuyRect.rect.width * 0.5f,
                                                        smallChestBuyRect.rect.y + smallChestBuyRect.rect.height * 0.35f ,
                                                        1f, 1f)));
        BreadcrumbGUI.StartTween(rBreadcrumbContainer);
      }
      GUI.DrawTexture(rBreadcrumbContainer.rect, BreadcrumbGUI.breadCrumbTexture);
    }
    #endregion


    #region Button Logic
    if (mainGUI.IsGUIinteractable(GUI.depth))
    {
      // Invisible buttons over the drawn art. They use GUIStyle.none, so they only catch taps and
      // paint nothing.
      if (GUI.Button(smallChestBuyRect.rect, GUIContent.none, GUIStyle.none))
      {
        buySmallChest();
      }

      if (GUI.Button(bigChestBuyRect, GUIContent.none, GUIStyle.none))
      {
        buyBigChest();
      }

      if (GUI.Button(InfoRect, GUIContent.none, GUIStyle.none))
      {
        infoButton();
      }
    }

    // Drawn whether or not the GUI is interactable; like the chest buttons, it only takes a tap
    // when it is.
    if (showAdsButton)
    {
      GUI.DrawTexture(videoAdRect, dailyRewardAvailable ? AdButtonImgReward : AdButtonImg);
      GUI.Label(videoAdRect_shadow, videoAdText, buttonTextBlack);
      GUI.Label(videoAdRect, videoAdText, buttonText);

      // Short-circuit evaluation means the button isn't created at all while the GUI isn't
      // interactable.
      if (mainGUI.IsGUIinteractable(GUI.depth) && GUI.Button(videoAdRect, GUIContent.none, GUIStyle.none))
      {
        showAd();
      }
    }

    #endregion
  }

  /// <summary>
  /// A small chest needs enough picks. Even then, an active pickaxe power only shows a popup;
  /// otherwise the chest state machine moves to the small-chest-clicked state.
  /// </summary>
  private void buySmallChest()
  {
    if (GameData.currentPicks >= GameData.currentSMChestCost)
    {//Cheapest chest cost, you should always be able to afford this
      if (PickaxePowerController.IsActive)
      {
        ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Pickaxe Power!",
          "Power still active!", showCB: true));
      }
      else{
      GameData.Chest_stateMachine(Struts.Chest_state.smallChestBuyClicked);
      }
    }
    else
    {
      errorCount += 1;
      // The popup appears on the 10th, 20th, 30th failed tap and so on, because the count resets
      // to 0 each time.
      if (errorCount >= 10)
      {
        errorCount = 0;
        ResourceManager.PopupViewController.ShowPopup(new FlybyPopup("Oh noes!",
          "You do not have enough\npicks for this!\n\nTry buying a Large Chest!", 2.5f));
      }
      // During a shake a failed tap still counts toward errorCount, but gets no sound and no new
      // shake.
      if (localGUIenabled)
      {
        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds);
        buttonShake(sChestRects);
      }
    }
  }
    
  private void buyBigChest()
  {
    // Checks run in order: an active power blocks the purchase first, then a pending chest is
    // registered directly with no runic prompt.
    if (PickaxePowerController.IsActive)
    {
      ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Pickaxe Power!", "Power still active!", showCB: true));
      return;
    }
    if (GameData.IsChestPending)
    {
      GameData.publicRegisterBigChest();
      return;
    }

    // The price is read at tap time, using the sale price while a sale is on. The callback runs
    // only if the spend popup invokes it; a failed purchase shows a notice and opens the runic
    // menu.
    ResourceManager.PopupViewController.ShowPopup(new SpendRunicPopup(bChestTitle, 
                                                                      GameData.runicSaleEnabled ? GameData.CHEST_COST_SALE : GameData.CHEST_COST, 
                                                                      () =>
    {
          bool purchaseOK = GameData.LargeChestPurchase();
          if (!purchaseOK)
          {
            ResourceManager.PopupViewController.ShowPopup(
              new FlybyPopup("Oh noes!",
                                "Need more Runic!",
                                1));
            ResourceManager.mainGUI.switchToRunicMenu();
          }
      
    }));
  }

  private void infoButton()
  {
    ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Large Chest","Extra room for treasures and\nguarantees more rare blocks.\n\nGreatly increased chance to\ncarry epic treasures like gear\nand even pickaxes!"));
  }

  private void showAd()
  {
    

    // The flag is cleared before anything else, so a repeat tap within 0.2 seconds takes the error
    // branch.
    if (adButtonEnabled)
    {
      adButtonEnabled = false;

      ResourceManager.gameLogic.StartCoroutineWithDelay(delegate
      {
        adButtonEnabled = true;
      }, .2f);

      // Power and progression are reset before the ad is requested.
      PickaxePowerController.ResetProgressionAndPower();
      AdsController.ShowAdClicked();
    }
    else
    {
      ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.GenericError);
      // Schedules another re-enable so a tap that lands while disabled doesn't leave the button
      // stuck off.
      ResourceManager.gameLogic.StartCoroutineWithDelay(delegate {
        adButtonEnabled = true;
      }, .2f); // reset timer to ensure we don't ignore their second tap
    }
  }



  /// <summary>
  /// Each rect moves left by 5% of its width over 0.05 s, then right to +5% over 0.1 s, then back
  /// over 0.05 s, for 0.2 s in total, matching the wait in shakeComplete. A rect 200 wide swings
  /// ±10 pixels.
  /// </summary>
  private void buttonShake(LTRect[] tRects)
  {
    localGUIenabled = false;
    foreach (LTRect rOut in tRects)
    {
      // The x is captured before any tween starts, so all three moves are measured from the rest
      // position.
      float originX = rOut.rect.x; 
      LeanTween.move(rOut, new Vector2(originX - (rOut.rect.width * 0.05f), rOut.rect.y), 0.05f);
      LeanTween.move(rOut, new Vector2(originX + (rOut.rect.width * 0.05f), rOut.rect.y), 0.1f).setDelay(0.05f);
      LeanTween.move(rOut, new Vector2(originX, rOut.rect.y), 0.05f).setDelay(0.15f);
    }
    ResourceManager.gameLogic.StartCoroutine(shakeComplete(0.2f));
  }

  private System.Collections.IEnumerator shakeComplete(float timeToWait)
  {
    // The wait matches the shake's 0.2-second total, so taps are re-enabled as the last move ends.
    yield return new WaitForSeconds(timeToWait);
    localGUIenabled = true;
    yield break;
  }
}
