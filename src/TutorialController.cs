using UnityEngine;

/// <summary>
/// First-run tutorial steps, keyed by Struts.TutorialType and remembered in
/// GameData.tutorialStates. The general step asks for the first block; after it, each step starts
/// once the player can afford it (a chest, the clay pickaxe, the boots, the desert), one at a
/// time: the running step holds the tutorial lock and points crumbs at the way there, and the
/// code that completes it disables the tutorial, clears its special crumb and releases the lock.
/// </summary>
public class TutorialController : MonoBehaviour
{
    private const float CHECK_INTERVAL = 1f;
    private const int TUTORIAL_GUI_DEPTH = 3;

    // Order in which the steps are offered.
    private static readonly Struts.TutorialType[] stepOrder = new Struts.TutorialType[]
    {
        Struts.TutorialType.Chest,
        Struts.TutorialType.PickaxeUnlock,
        Struts.TutorialType.PPS,
        Struts.TutorialType.Biome
    };

    private Struts.TutorialType? lockedTutorial;

    private Rect hintRect;
    private GUIStyle hintStyle;
    private const string generalHint = "Tap the block to mine!";

    void Start()
    {
        CalcGUILocations();
        GUIextensions.ScreenRescaled += CalcGUILocations;
        InvokeRepeating("CheckTutorials", CHECK_INTERVAL, CHECK_INTERVAL);
    }

    void OnDestroy()
    {
        GUIextensions.ScreenRescaled -= CalcGUILocations;
    }

    private void CalcGUILocations()
    {
        Rect block = mainGUI.TouchClickLocation;
        hintRect = new Rect(block.x + block.width * 0.1f, block.yMax - block.height * 0.15f, block.width * 0.8f, block.height * 0.06f);
        hintStyle = new GUIStyle(GUIUtil.baseTextStyle);
        hintStyle.alignment = TextAnchor.MiddleCenter;
        hintStyle.fontSize = GUIUtil.FontSizeCalc(hintStyle, generalHint, new Vector2(hintRect.width, hintRect.height));
    }

    /// <summary>
    /// Shows a tutorial the game asks for, taking the lock from any step that holds it (that step
    /// is offered again later, since it is still enabled).
    /// </summary>
    public void ShowTutorial(Struts.TutorialType type)
    {
        if (lockedTutorial.HasValue && lockedTutorial.Value != type)
        {
            SetCrumb(lockedTutorial.Value, false, false);
        }
        if (type == Struts.TutorialType.AbilityUpgrade)
        {
            ResourceManager.PopupViewController.ShowPopupAfterDelay(new SimplePopup("Upgrade Abilities",
                "Abilities grow stronger\nwith every upgrade.\n\nYour first Potion upgrade\nis free: tap Upgrade\nunder the Potion!"), 1f, true);
        }
        SetCrumb(type, true, true);
    }

    /// <summary>
    /// Turns the crumbs of a tutorial on or off: the arrow at the main screen button that leads to
    /// it and its special crumb. holdLock keeps the tutorial lock on the step; without it the lock
    /// is released, so the step can be offered again once it applies.
    /// </summary>
    public void SetCrumb(Struts.TutorialType type, bool enabled, bool holdLock)
    {
        Rect? location = CrumbLocation(type);

        if (location.HasValue)
        {
            if (enabled) { ResourceManager.breadcrumbGUI.CreateCrumb(location.Value); }
            else { ResourceManager.breadcrumbGUI.ClearCrumb(location.Value); }
        }
        foreach (BreadcrumbGUI.SpecialCrumbs crumb in SpecialCrumbsOf(type))
        {
            if (enabled) { ResourceManager.breadcrumbGUI.SetSpecialCrumb(crumb); }
            else { ResourceManager.breadcrumbGUI.ClearSpecialCrumb(crumb); }
        }

        if (enabled && holdLock)
        {
            lockedTutorial = type;
        }
        else if (!holdLock && lockedTutorial == type)
        {
            lockedTutorial = null;
        }
    }

    /// <summary>
    /// Called when the running step is done: its arrow at the main screen goes and the next step
    /// may start.
    /// </summary>
    public void ReleaseTutorialLock()
    {
        if (lockedTutorial.HasValue)
        {
            Rect? location = CrumbLocation(lockedTutorial.Value);
            if (location.HasValue) { ResourceManager.breadcrumbGUI.ClearCrumb(location.Value); }
        }
        lockedTutorial = null;
    }

    /// <summary>
    /// Drops every crumb and the lock; the enabled steps are offered again from the start.
    /// </summary>
    public void ResetAllCrumbs()
    {
        ResourceManager.breadcrumbGUI.ClearAllCrumbs();
        lockedTutorial = null;
    }

    private static BreadcrumbGUI.SpecialCrumbs[] SpecialCrumbsOf(Struts.TutorialType type)
    {
        switch (type)
        {
            case Struts.TutorialType.Chest: return new[] { BreadcrumbGUI.SpecialCrumbs.Chest };
            case Struts.TutorialType.PickaxeUnlock: return new[] { BreadcrumbGUI.SpecialCrumbs.ClayPickaxe };
            case Struts.TutorialType.PPS: return new[] { BreadcrumbGUI.SpecialCrumbs.Boots };
            case Struts.TutorialType.Biome: return new[] { BreadcrumbGUI.SpecialCrumbs.BiomeDesert, BreadcrumbGUI.SpecialCrumbs.BiomeUnlock };
            default: return new BreadcrumbGUI.SpecialCrumbs[0];
        }
    }

    /// <summary>
    /// The main screen button that leads to a step; null for steps without one.
    /// </summary>
    private Rect? CrumbLocation(Struts.TutorialType type)
    {
        switch (type)
        {
            case Struts.TutorialType.PickaxeUnlock: return ResourceManager.mainGUI.baseButton1_imgLoc;
            case Struts.TutorialType.Chest: return ResourceManager.mainGUI.baseButton2_imgLoc;
            case Struts.TutorialType.PPS: return ResourceManager.mainGUI.baseButton3_imgLoc;
            case Struts.TutorialType.Biome: return ResourceManager.mainGUI.menuButton_imgLoc;
            case Struts.TutorialType.AbilityUpgrade: return ResourceManager.AbilityGUIController.UpgradeButtonLoc(PlayerController.Potion);
            default: return null;
        }
    }

    /// <summary>
    /// True once the player can afford what the step is about.
    /// </summary>
    private bool StepApplies(Struts.TutorialType type)
    {
        switch (type)
        {
            case Struts.TutorialType.Chest:
                return GameData.currentPicks >= GameData.currentSMChestCost;
            case Struts.TutorialType.PickaxeUnlock:
                return PickaxeController.IsLocked(Pickaxe.Clay) &&
                       GameData.activeBlockInventory[(int)PickaxeController.GetPurchaseBlock(Pickaxe.Clay)] >= PickaxeController.GetBlockCost(Pickaxe.Clay);
            case Struts.TutorialType.PPS:
                Inventory.ItemCost bootsCost = PPSGear.GetCostForPPS(Struts.PPSEquipment.Boots, 1);
                return GameData.ppsEquipmentLevels[(int)Struts.PPSEquipment.Boots] == 0 &&
                       GameData.activeBlockInventory[(int)bootsCost.currencyBlock] >= bootsCost.cost;
            case Struts.TutorialType.Biome:
                Inventory.ItemCost desertCost = GameBalance.gameBalance.BiomeCost[Struts.Biomes.Desert];
                return !GameData.biomesUnlocked[(int)Struts.Biomes.Desert] &&
                       GameData.activeBlockInventory[(int)desertCost.currencyBlock] >= desertCost.cost;
            default:
                return false;
        }
    }

    private void CheckTutorials()
    {
        if (!GameData.loadSucceeded)
        {
            return;
        }

        if (lockedTutorial.HasValue)
        {
            Struts.TutorialType running = lockedTutorial.Value;
            if (!GameData.IsTutorialEnabled(running))
            {
                SetCrumb(running, false, false);
            }
            else if (ResourceManager.mainGUI.isDefaultGUI())
            {
                // The arrow is cleared when its button is tapped; back on the main screen without
                // finishing the step, it points the way again.
                SetCrumb(running, true, true);
            }
            return;
        }

        if (GameData.IsTutorialEnabled(Struts.TutorialType.General))
        {
            if (GameData.totalBlocksBroken > 0)
            {
                GameData.DisableTutorial(Struts.TutorialType.General);
                AppEventsLogger.LogTutorial(Struts.TutorialType.General, true);
            }
            return;
        }

        if (!ResourceManager.mainGUI.isDefaultGUI() || ResourceManager.PopupViewController.PopupActive() ||
            !mainGUI.IsGUIinteractable(TUTORIAL_GUI_DEPTH) || GameData.currentChestSize != Struts.ChestSize.none)
        {
            return;
        }

        foreach (Struts.TutorialType step in stepOrder)
        {
            if (GameData.IsTutorialEnabled(step) && StepApplies(step))
            {
                SetCrumb(step, true, true);
                AppEventsLogger.LogTutorial(step, false);
                return;
            }
        }
    }

    void OnGUI()
    {
        GUI.depth = TUTORIAL_GUI_DEPTH;

        if (GameData.loadSucceeded && GameData.IsTutorialEnabled(Struts.TutorialType.General) &&
            ResourceManager.mainGUI.isDefaultGUI() && !ResourceManager.PopupViewController.PopupActive())
        {
            GUI.Label(hintRect, generalHint, hintStyle);
        }
    }
}
