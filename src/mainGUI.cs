using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The main screen: the picks and PPS read-out with the runic count at the top, the block in the
/// middle (a tap there mines), and the base buttons at the bottom (Inventory, Chests, Gear, Menu).
/// The base buttons open the menus in the window between the read-out and the buttons (the left
/// panel in landscape, beside the block); one menu is open at a time and the default GUI has
/// none. The Menu button lists the rest: biomes, runic store, statistics, daily reward, prestige,
/// codes, share, device sync, achievements, settings and about.
/// </summary>
public class mainGUI : MonoBehaviour
{
    private enum Menu
    {
        None,
        Inventory,
        ChestStore,
        GearStore,
        RunicStore,
        Statistics,
        About,
        Biomes,
        Settings,
        More
    }

    /// <summary>
    /// Screen states that take the main GUI over while they are toggled on.
    /// </summary>
    public enum GUIState
    {
        AdFetch,
        DailyReward,
        PickaxeAndChest
    }

    /// <summary>
    /// The area the GUI is laid out in: the whole screen in portrait, the left 40% in landscape.
    /// </summary>
    public static Rect MainGUIArea;
    /// <summary>
    /// The block: between the read-out and the base buttons in portrait, right of the GUI area in
    /// landscape.
    /// </summary>
    public static Rect TouchClickLocation;
    /// <summary>
    /// The read-out at the top of the GUI area; the pickaxe power bar runs along its bottom.
    /// </summary>
    public static Rect UpperThirdLocation;

    // Set while a chest or pickaxe animation, an ad fetch or the daily reward board is up; the
    // main screen takes no input while any is set. A state is on or off, so a second "on" needs
    // only one "off".
    private static HashSet<GUIState> activeStates = new HashSet<GUIState>();

    private const int MAIN_GUI_DEPTH = 5;
    private const int POPUP_GUI_DEPTH = 1;      // PopupViewController draws at this depth
    private const float UPPER_AREA_HEIGHT = 0.2f;
    private const float BASE_ROW_HEIGHT = 0.09f;
    private const float BASE_ROW_MARGIN = 0.015f;
    private const float PULSE_DURATION = 0.4f;

    public Rect baseButton1_imgLoc;     // Inventory
    public Rect baseButton2_imgLoc;     // Chests
    public Rect baseButton3_imgLoc;     // Gear
    public Rect menuButton_imgLoc;      // Menu

    /// <summary>
    /// Set while the pickaxe power runs: the read-out shows the 5x PPS.
    /// </summary>
    public bool ppsMultiplierEnabled;

    /// <summary>
    /// Glow strength for the pickaxe and gear glows, going 0 up to the pickaxe glow maximum and
    /// back over the glow animation time.
    /// </summary>
    public float GlowAlphaLerp;

    private Menu activeMenu = Menu.None;
    private ChestStoreView chestStoreView;
    private RunicStoreView runicStoreView;
    private GearStoreScrollView gearStoreView;
    private StatisticsScrollView statisticsView;
    private AboutTextScrollView aboutView;
    private GearInventoryScrollView inventoryView;

    private Rect picksRect, ppsRect, runicRect;
    private Rect windowRect, titleRect, closeRect, freeRunicRect, viewRect;
    private GUIStyle picksStyle, ppsStyle, runicStyle, baseButtonStyle, titleStyle, listStyle;
    private int picksTextLength = -1;
    private int ppsTextLength = -1;
    private float pulseStart = -1f;

    private LTRect rBreadcrumbContainerBiomes, rBreadcrumbContainerDesert;

    private List<Struts.Biomes> realBiomes = new List<Struts.Biomes>();
    private static readonly string[] moreMenuItems = new string[]
    {
        "Biomes", "Runic Store", "Statistics", "Daily Reward", "Prestige", "Redeem Code",
        "Share", "Device Sync", "Achievements", "Settings", "About"
    };
    private static readonly string[] qualityNames = new string[] { "Low", "Medium", "High" };

    static mainGUI()
    {
        CalcGUIAreas();
    }

    private static void CalcGUIAreas()
    {
        float w = Screen.width;
        float h = Screen.height;
        if (GUIextensions.IsLandscape)
        {
            MainGUIArea = new Rect(0, 0, w * 0.4f, h);
            TouchClickLocation = new Rect(MainGUIArea.xMax, 0, w - MainGUIArea.width, h);
        }
        else
        {
            MainGUIArea = new Rect(0, 0, w, h);
            float baseRowY = h * (1f - BASE_ROW_MARGIN - BASE_ROW_HEIGHT);
            TouchClickLocation = new Rect(0, h * UPPER_AREA_HEIGHT, w, baseRowY - h * (UPPER_AREA_HEIGHT + BASE_ROW_MARGIN));
        }
        UpperThirdLocation = new Rect(MainGUIArea.x, 0, MainGUIArea.width, h * UPPER_AREA_HEIGHT);
    }

    void Awake()
    {
        foreach (Struts.Biomes b in Enum.GetValues(typeof(Struts.Biomes)))
        {
            if (Struts.IsRealBiome(b))
            {
                realBiomes.Add(b);
            }
        }
        CalcGUIAreas();
        CalcGUILocations();
        GUIextensions.ScreenLandscapeSwap += ScreenLandscapeSwapEvent;
        GUIextensions.ScreenRescaled += ScreenRescaleEvent;
    }

    void Start()
    {
        SetupPointsHUD();
    }

    void OnDestroy()
    {
        GUIextensions.ScreenLandscapeSwap -= ScreenLandscapeSwapEvent;
        GUIextensions.ScreenRescaled -= ScreenRescaleEvent;
    }

    // Comes before ScreenRescaled, so the areas are right for everyone laying out on that.
    private void ScreenLandscapeSwapEvent()
    {
        CalcGUIAreas();
        GUIUtil.UpdateBaseTextStyleSize();
    }

    private void ScreenRescaleEvent()
    {
        CalcGUIAreas();
        CalcGUILocations();
        SetupPointsHUD();
        signalResetScrollViews();
    }

    private void SetupPointsHUD()
    {
        if (ResourceManager.GUI_pointsHUD != null)
        {
            ResourceManager.GUI_pointsHUD.SetupDimensions(new Rect(TouchClickLocation.x, 0, TouchClickLocation.width, Screen.height));
        }
    }

    private void CalcGUILocations()
    {
        Rect area = MainGUIArea;
        float h = Screen.height;
        float pad = h * 0.01f;

        picksRect = new Rect(area.x + area.width * 0.04f, h * 0.02f, area.width * 0.62f, h * 0.07f);
        ppsRect = new Rect(picksRect.x, picksRect.yMax, picksRect.width, h * 0.045f);
        runicRect = new Rect(area.x + area.width * 0.68f, h * 0.025f, area.width * 0.3f, h * 0.05f);

        float baseH = h * BASE_ROW_HEIGHT;
        float baseY = h * (1f - BASE_ROW_MARGIN - BASE_ROW_HEIGHT);
        float baseW = (area.width - pad * 5f) / 4f;
        baseButton1_imgLoc = new Rect(area.x + pad, baseY, baseW, baseH);
        baseButton2_imgLoc = new Rect(baseButton1_imgLoc.xMax + pad, baseY, baseW, baseH);
        baseButton3_imgLoc = new Rect(baseButton2_imgLoc.xMax + pad, baseY, baseW, baseH);
        menuButton_imgLoc = new Rect(baseButton3_imgLoc.xMax + pad, baseY, baseW, baseH);

        windowRect = new Rect(area.x, UpperThirdLocation.yMax, area.width, baseY - pad - UpperThirdLocation.yMax);
        float headerH = h * 0.06f;
        titleRect = new Rect(windowRect.x + pad * 2f, windowRect.y, windowRect.width * 0.4f, headerH);
        closeRect = new Rect(windowRect.xMax - windowRect.width * 0.25f - pad, windowRect.y + pad * 0.5f, windowRect.width * 0.25f, headerH - pad);
        freeRunicRect = new Rect(closeRect.x - closeRect.width - pad, closeRect.y, closeRect.width, closeRect.height);
        viewRect = new Rect(windowRect.x, windowRect.y + headerH, windowRect.width, windowRect.height - headerH);

        picksStyle = new GUIStyle(GUIUtil.baseTextStyle);
        picksStyle.alignment = TextAnchor.MiddleLeft;
        ppsStyle = new GUIStyle(picksStyle);
        picksTextLength = ppsTextLength = -1;

        runicStyle = new GUIStyle(GUIUtil.baseTextStyle);
        runicStyle.alignment = TextAnchor.MiddleRight;
        runicStyle.normal.textColor = new Color(0.84f, 0.2f, 0.89f);
        runicStyle.fontSize = GUIUtil.FontSizeCalc(runicStyle, "99,999 Runic", new Vector2(runicRect.width, runicRect.height * 0.8f));

        baseButtonStyle = new GUIStyle(GUIUtil.baseTextStyle);
        baseButtonStyle.alignment = TextAnchor.MiddleCenter;
        baseButtonStyle.fontSize = GUIUtil.FontSizeCalc(baseButtonStyle, "Inventory", new Vector2(baseW * 0.85f, baseH * 0.6f));

        titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        titleStyle.alignment = TextAnchor.MiddleLeft;
        titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, "Runic Store", new Vector2(titleRect.width, titleRect.height * 0.7f));

        listStyle = new GUIStyle(baseButtonStyle);
        listStyle.fontSize = GUIUtil.FontSizeCalc(listStyle, "Ability Notifications: Off", new Vector2(ListButtonRect(0, 10).width * 0.9f, ListButtonRect(0, 10).height * 0.7f));

        rBreadcrumbContainerBiomes = rBreadcrumbContainerDesert = null;
    }

    void Update()
    {
        GlowAlphaLerp = Mathf.PingPong(Time.time / PickaxeController.pickaxeGlowAniDuration, 1f) * PickaxeController.pickaxeGlowMaxAlpha;
    }

    #region GUI state

    /// <summary>
    /// False while a GUI state is set or the return reward is up; with a popup shown, only what is
    /// drawn at the popups' depth or above takes input.
    /// </summary>
    public static bool IsGUIinteractable(int depth)
    {
        if (activeStates.Count > 0 || ReturnRewardGUI.RewardGUIActive)
        {
            return false;
        }
        if (ResourceManager.PopupViewController != null && ResourceManager.PopupViewController.InputBlocked())
        {
            return depth <= POPUP_GUI_DEPTH;
        }
        return true;
    }

    public static void ToggleGUIState(GUIState state, bool enabled)
    {
        if (enabled)
        {
            activeStates.Add(state);
        }
        else
        {
            activeStates.Remove(state);
        }
    }

    public static void ClearGUIState()
    {
        activeStates.Clear();
    }

    #endregion

    #region Menus

    /// <summary>
    /// No menu open and no GUI state taking the screen over.
    /// </summary>
    public bool isDefaultGUI()
    {
        return activeMenu == Menu.None && activeStates.Count == 0;
    }

    /// <summary>
    /// Closes the open menu.
    /// </summary>
    public void returnToDefaultGUI()
    {
        switch (activeMenu)
        {
            case Menu.Inventory:
                inventoryView.ActionUnSubscribe();
                break;
            case Menu.GearStore:
                gearStoreView.ActionUnSubscribe();
                break;
            case Menu.RunicStore:
                runicStoreView.ActionUnSubscribe();
                break;
            case Menu.Statistics:
                statisticsView.ActionUnSubscribe();
                break;
            case Menu.About:
                aboutView.ActionUnSubscribe();
                break;
        }
        activeMenu = Menu.None;
    }

    public void switchToRunicMenu()
    {
        OpenMenu(Menu.RunicStore);
    }

    public void switchToChestMenu()
    {
        OpenMenu(Menu.ChestStore);
    }

    public void switchToAboutGUI()
    {
        OpenMenu(Menu.About);
    }

    public void switchToInventory()
    {
        OpenMenu(Menu.Inventory);
    }

    /// <summary>
    /// The views are made again with fresh data (after a reset or a new game balance); an open
    /// one reopens at its top.
    /// </summary>
    public void signalResetScrollViews()
    {
        Menu open = activeMenu;
        returnToDefaultGUI();
        chestStoreView = null;
        runicStoreView = null;
        gearStoreView = null;
        statisticsView = null;
        aboutView = null;
        inventoryView = null;
        if (open != Menu.None)
        {
            OpenMenu(open);
        }
    }

    /// <summary>
    /// The small chest price changed.
    /// </summary>
    public void UpdateChestStoreView()
    {
        if (chestStoreView != null)
        {
            chestStoreView.updateData();
        }
    }

    /// <summary>
    /// Makes the menu's view if it has none yet, refreshes its data and opens it.
    /// </summary>
    private void OpenMenu(Menu menu)
    {
        if (activeMenu == menu)
        {
            return;
        }
        returnToDefaultGUI();
        activeMenu = menu;

        switch (menu)
        {
            case Menu.Inventory:
                if (inventoryView == null) { inventoryView = new GearInventoryScrollView(viewRect, (int)(Screen.height * 0.07f)); }
                OpenView(inventoryView);
                break;
            case Menu.ChestStore:
                if (chestStoreView == null) { chestStoreView = new ChestStoreView(viewRect); }
                chestStoreView.updateData();
                break;
            case Menu.GearStore:
                if (gearStoreView == null) { gearStoreView = new GearStoreScrollView(viewRect, (int)(viewRect.height * 0.15f)); }
                OpenView(gearStoreView);
                break;
            case Menu.RunicStore:
                if (runicStoreView == null) { runicStoreView = new RunicStoreView(viewRect); }
                runicStoreView.updateData();
                runicStoreView.ActionSubscribe();
                break;
            case Menu.Statistics:
                if (statisticsView == null) { statisticsView = new StatisticsScrollView(viewRect, (int)(Screen.height * 0.045f)); }
                OpenView(statisticsView);
                break;
            case Menu.About:
                if (aboutView == null) { aboutView = new AboutTextScrollView(viewRect, (int)(Screen.height * 0.03f)); }
                OpenView(aboutView);
                break;
        }
    }

    private void OpenView(GUITouchScrollView view)
    {
        view.updateData();
        view.ActionSubscribe();
    }

    private string MenuTitle()
    {
        switch (activeMenu)
        {
            case Menu.Inventory: return "Inventory";
            case Menu.ChestStore: return "Chests";
            case Menu.GearStore: return "Gear Store";
            case Menu.RunicStore: return "Runic Store";
            case Menu.Statistics: return "Statistics";
            case Menu.About: return "About";
            case Menu.Biomes: return "Biomes";
            case Menu.Settings: return "Settings";
            default: return "Menu";
        }
    }

    #endregion

    #region Read-out

    /// <summary>
    /// The PPS changed: its font is fitted again on the next draw.
    /// </summary>
    public void UpdatePPSTextFonts()
    {
        ppsTextLength = -1;
    }

    /// <summary>
    /// Briefly grows the PPS read-out, as after a gear purchase.
    /// </summary>
    public void pulsePPSText()
    {
        pulseStart = Time.time;
    }

    private void DrawReadout(bool interactable)
    {
        string picks = GUIUtil.SuffixifyDoubleWithComma(GameData.currentPicks) + " picks";
        if (picks.Length != picksTextLength)
        {
            picksTextLength = picks.Length;
            picksStyle.fontSize = GUIUtil.FontSizeCalc(picksStyle, picks, new Vector2(picksRect.width, picksRect.height * 0.9f));
        }
        GUI.Label(picksRect, picks, picksStyle);

        string pps = ppsMultiplierEnabled ? GameData.picksPStext5x : GameData.picksPStext;
        if (pps.Length != ppsTextLength)
        {
            ppsTextLength = pps.Length;
            ppsStyle.fontSize = GUIUtil.FontSizeCalc(ppsStyle, pps, new Vector2(ppsRect.width * 0.8f, ppsRect.height * 0.9f));
        }
        ppsStyle.normal.textColor = ppsMultiplierEnabled ? ResourceManager.powColor : Color.white;
        Matrix4x4 matrix = GUI.matrix;
        float pulse = (Time.time - pulseStart) / PULSE_DURATION;
        if (pulseStart >= 0f && pulse < 1f)
        {
            float scale = 1f + 0.25f * Mathf.Sin(pulse * Mathf.PI);
            GUIUtility.ScaleAroundPivot(new Vector2(scale, scale), new Vector2(ppsRect.x, ppsRect.center.y));
        }
        GUI.Label(ppsRect, pps, ppsStyle);
        GUI.matrix = matrix;

        if (GUI.Button(runicRect, string.Format("{0:n0} Runic", RunicDust.RunicDustUIinteger), runicStyle) && interactable)
        {
            ResourceManager.PopupViewController.ShowPopup(new RunicInfoPopup());
        }
    }

    #endregion

    void OnGUI()
    {
        GUI.depth = MAIN_GUI_DEPTH;
        bool interactable = IsGUIinteractable(MAIN_GUI_DEPTH);

        DrawReadout(interactable);

        BaseButton(baseButton1_imgLoc, "Inventory", Menu.Inventory, interactable);
        BaseButton(baseButton2_imgLoc, "Chests", Menu.ChestStore, interactable);
        BaseButton(baseButton3_imgLoc, "Gear", Menu.GearStore, interactable);
        BaseButton(menuButton_imgLoc, "Menu", Menu.More, interactable);

        // The block; in portrait an open menu covers it. Not there at all while the screen is
        // taken over, so a chest in its place gets the tap.
        if (interactable && (activeMenu == Menu.None || GUIextensions.IsLandscape))
        {
            if (GUI.Button(TouchClickLocation, GUIContent.none, GUIStyle.none))
            {
                GameData.touchPick();
            }
        }

        if (activeMenu != Menu.None)
        {
            DrawMenuWindow(interactable);
        }
    }

    /// <summary>
    /// A base button opens its menu, or closes it when it is the one open.
    /// </summary>
    private void BaseButton(Rect location, string text, Menu menu, bool interactable)
    {
        GUI.DrawTexture(location, activeMenu == menu ? ResourceManager.smallButtonTexture : ResourceManager.buttonTexture);
        if (GUI.Button(location, text, baseButtonStyle) && interactable)
        {
            ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.TabClick);
            ResourceManager.breadcrumbGUI.ClearCrumb(location);
            if (activeMenu == menu)
            {
                returnToDefaultGUI();
            }
            else
            {
                OpenMenu(menu);
            }
        }
    }

    private void DrawMenuWindow(bool interactable)
    {
        GUI.DrawTexture(windowRect, ResourceManager.black85Pixel);
        GUI.Label(titleRect, MenuTitle(), titleStyle);
        if (GUI.Button(closeRect, "Close", baseButtonStyle) && interactable)
        {
            ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.TabSmallClick);
            returnToDefaultGUI();
            return;
        }

        switch (activeMenu)
        {
            case Menu.Inventory:
                inventoryView.DrawWindow();
                break;
            case Menu.ChestStore:
                chestStoreView.DrawWindow();
                break;
            case Menu.GearStore:
                gearStoreView.DrawWindow();
                break;
            case Menu.Statistics:
                statisticsView.DrawWindow();
                break;
            case Menu.About:
                aboutView.DrawWindow();
                break;
            case Menu.RunicStore:
                runicStoreView.DrawWindow();
                if (IronSourceObjectScript.IsOfferwallEnabled())
                {
                    if (GUI.Button(freeRunicRect, "Free Runic", baseButtonStyle) && interactable)
                    {
                        if (Application.platform == RuntimePlatform.WebGLPlayer)
                        {
                            KongregateAPIBehaviour.ShowOfferwall();
                        }
                        else
                        {
                            IronSourceObjectScript.ShowOfferwall();
                        }
                    }
                }
                break;
            case Menu.Biomes:
                DrawBiomeMenu(interactable);
                break;
            case Menu.Settings:
                DrawSettingsMenu(interactable);
                break;
            case Menu.More:
                DrawMoreMenu(interactable);
                break;
        }
    }

    #region Button lists

    /// <summary>
    /// Row i of n labelled buttons stacked in the view.
    /// </summary>
    private Rect ListButtonRect(int index, int count)
    {
        float pad = Screen.height * 0.01f;
        float height = Mathf.Min(viewRect.height / count - pad, Screen.height * 0.065f);
        float width = viewRect.width * 0.8f;
        return new Rect(viewRect.x + (viewRect.width - width) * 0.5f, viewRect.y + pad + index * (height + pad), width, height);
    }

    private bool ListButton(int index, int count, string text)
    {
        Rect location = ListButtonRect(index, count);
        GUI.DrawTexture(location, ResourceManager.buttonTexture);
        return GUI.Button(location, text, listStyle);
    }

    private void DrawListCrumb(ref LTRect container, Rect target)
    {
        if (container == null)
        {
            container = new LTRect(BreadcrumbGUI.IndicatorRectFromBounds(new Rect(target.center.x, target.y + target.height * 0.5f, 1f, 1f)));
            BreadcrumbGUI.StartTween(container);
        }
        GUI.DrawTexture(container.rect, BreadcrumbGUI.breadCrumbTexture);
    }

    private void DrawMoreMenu(bool interactable)
    {
        for (int i = 0; i < moreMenuItems.Length; i++)
        {
            if (ListButton(i, moreMenuItems.Length, moreMenuItems[i]) && interactable)
            {
                ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.TabSmallClick);
                MoreMenuAction(moreMenuItems[i]);
            }
        }
        // the desert tutorial leads through the biome entry
        if (ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled(BreadcrumbGUI.SpecialCrumbs.BiomeDesert))
        {
            DrawListCrumb(ref rBreadcrumbContainerBiomes, ListButtonRect(0, moreMenuItems.Length));
        }
    }

    private void MoreMenuAction(string item)
    {
        switch (item)
        {
            case "Biomes":
                OpenMenu(Menu.Biomes);
                break;
            case "Runic Store":
                OpenMenu(Menu.RunicStore);
                break;
            case "Statistics":
                OpenMenu(Menu.Statistics);
                break;
            case "Daily Reward":
                DailyRewardsGUI.ShowDailyReward(0, true);
                break;
            case "Prestige":
                ResourceManager.PopupViewController.ShowPopup(new PrestigePopup());
                break;
            case "Redeem Code":
                ResourceManager.PopupViewController.ShowPopup(new RedeemCodePopup());
                break;
            case "Share":
                if (Application.platform == RuntimePlatform.WebGLPlayer)
                {
                    KongregateAPIBehaviour.Share();
                }
                else
                {
                    ResourceManager.PopupViewController.ShowPopup(new SharePopup());
                }
                break;
            case "Device Sync":
                ResourceManager.PopupViewController.ShowPopup(new DeviceSyncPopup());
                break;
            case "Achievements":
                ResourceManager.PopupViewController.ShowPopup(new AchievePopup());
                break;
            case "Settings":
                OpenMenu(Menu.Settings);
                break;
            case "About":
                OpenMenu(Menu.About);
                break;
        }
    }

    /// <summary>
    /// A row per biome: an unlocked one is switched to with its effect, a locked one offers its
    /// unlock.
    /// </summary>
    private void DrawBiomeMenu(bool interactable)
    {
        for (int i = 0; i < realBiomes.Count; i++)
        {
            Struts.Biomes biome = realBiomes[i];
            bool unlocked = GameData.biomesUnlocked[(int)biome];
            string state = GameData.currentBiome.biomeLocation == biome ? " (Current)" : unlocked ? string.Empty : " (Locked)";
            if (ListButton(i, realBiomes.Count, Translation.GetLocString(biome) + state) && interactable)
            {
                if (unlocked)
                {
                    GameData.setActiveBiomeWithEffect(biome);
                }
                else
                {
                    ResourceManager.PopupViewController.ShowPopup(new BiomePopup(biome));
                }
            }
            if (biome == Struts.Biomes.Desert && ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled(BreadcrumbGUI.SpecialCrumbs.BiomeDesert))
            {
                DrawListCrumb(ref rBreadcrumbContainerDesert, ListButtonRect(i, realBiomes.Count));
            }
        }
    }

    private static string OnOff(bool value)
    {
        return value ? "On" : "Off";
    }

    /// <summary>
    /// The saved settings, each a button that changes it.
    /// </summary>
    private void DrawSettingsMenu(bool interactable)
    {
        string[] labels = new string[]
        {
            "Sound: " + OnOff(GameData.audioEnabled),
            "Vibration: " + OnOff(GameData.vibrateEnabled),
            "Creeper Vibration: " + OnOff(GameData.vibrateCreepEnabled),
            "Shadows: " + OnOff(GameData.shadowsEnabled),
            "Chest Notifications: " + OnOff(GameData.chestNotifEnabled),
            "Ability Notifications: " + OnOff(GameData.abilityNotifEnabled),
            "Graphics: " + qualityNames[Mathf.Clamp(GameData.gfxQualitySetting, 0, qualityNames.Length - 1)],
            "Orientation: " + (GUIextensions.IsLandscape ? "Landscape" : "Portrait")
        };
        for (int i = 0; i < labels.Length; i++)
        {
            if (ListButton(i, labels.Length, labels[i]) && interactable)
            {
                ChangeSetting(i);
            }
        }
    }

    private void ChangeSetting(int index)
    {
        if (index != 6)
        {
            ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.TabSmallClick);
        }
        switch (index)
        {
            case 0:
                GameData.audioEnabled = !GameData.audioEnabled;
                AudioListener.volume = GameData.audioEnabled ? 1f : 0f;
                break;
            case 1:
                GameData.vibrateEnabled = !GameData.vibrateEnabled;
                break;
            case 2:
                GameData.vibrateCreepEnabled = !GameData.vibrateCreepEnabled;
                break;
            case 3:
                GameData.shadowsEnabled = !GameData.shadowsEnabled;
                if (MasterLightScript.masterLightScriptReference != null)
                {
                    MasterLightScript.masterLightScriptReference.SetShadows(GameData.shadowsEnabled);
                }
                break;
            case 4:
                GameData.chestNotifEnabled = !GameData.chestNotifEnabled;
                break;
            case 5:
                GameData.abilityNotifEnabled = !GameData.abilityNotifEnabled;
                break;
            case 6:
                // plays its own click
                GameData.SetGFXQualityLevel((GameData.gfxQualitySetting + 1) % qualityNames.Length);
                break;
            case 7:
                // the device turns: the screen swaps its sides, then the GUI follows
                bool landscape = !GUIextensions.IsLandscape;
                Screen.orientation = landscape ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
                if ((Screen.width > Screen.height) != landscape)
                {
                    Screen.SetResolution(Screen.height, Screen.width, false);
                }
                GUIextensions.ChangeOrientation(landscape);
                break;
        }
    }

    #endregion
}
