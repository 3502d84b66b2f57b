using UnityEngine;

/// <summary>
/// The four ability buttons (Potion, Enchant, TNT, Drill, in PlayerController.AbilityArray order)
/// in a column at the right of the block, each with its upgrade button under it. A button shows
/// the ability's level when ready, its remaining duration in use and its cooldown after. Locked
/// abilities are not shown.
/// </summary>
public class AbilityGUIController : MonoBehaviour
{
    private const int ABILITY_GUI_DEPTH = 4;

    /// <summary>
    /// Set by an ability whose cooldown ended after an upgrade; the buttons are refreshed on the
    /// next frame.
    /// </summary>
    public bool UpdateUIFlag;

    /// <summary>
    /// True for a button that was used and is waiting out its ability's duration and cooldown;
    /// callers replace it with a fresh array to free every button.
    /// </summary>
    public bool[] buttonMaskEnabled;

    private bool[] unlocked;

    private Rect[] abilityRects;
    private Rect[] upgradeRects;
    private GUIStyle abilityStyle;
    private GUIStyle upgradeStyle;

    void Awake()
    {
        buttonMaskEnabled = new bool[PlayerController.AbilityArray.Length];
        unlocked = new bool[PlayerController.AbilityArray.Length];
        CalcGUILocations();
        GUIextensions.ScreenRescaled += CalcGUILocations;
    }

    void OnDestroy()
    {
        GUIextensions.ScreenRescaled -= CalcGUILocations;
    }

    private void CalcGUILocations()
    {
        int count = PlayerController.AbilityArray.Length;
        Rect block = mainGUI.TouchClickLocation;
        float width = block.width * 0.17f;
        float x = block.xMax - width - block.width * 0.015f;
        float buttonHeight = Screen.height * 0.065f;
        float upgradeHeight = Screen.height * 0.04f;
        float gap = Screen.height * 0.015f;
        float y = mainGUI.UpperThirdLocation.yMax + Screen.height * 0.03f;

        abilityRects = new Rect[count];
        upgradeRects = new Rect[count];
        for (int i = 0; i < count; i++)
        {
            abilityRects[i] = new Rect(x, y, width, buttonHeight);
            upgradeRects[i] = new Rect(x, abilityRects[i].yMax, width, upgradeHeight);
            y = upgradeRects[i].yMax + gap;
        }

        abilityStyle = new GUIStyle(GUIUtil.baseTextStyle);
        abilityStyle.alignment = TextAnchor.MiddleCenter;
        abilityStyle.fontSize = GUIUtil.FontSizeCalc(abilityStyle, "Enchantment\n19:59", new Vector2(width * 0.9f, buttonHeight * 0.9f));
        upgradeStyle = new GUIStyle(abilityStyle);
        upgradeStyle.fontSize = GUIUtil.FontSizeCalc(upgradeStyle, "Upgrade (150)", new Vector2(width * 0.9f, upgradeHeight * 0.85f));
    }

    /// <summary>
    /// Shows the abilities that are unlocked now and masks the ones still running or cooling down.
    /// </summary>
    public void UpdateUnlocks()
    {
        for (int i = 0; i < PlayerController.AbilityArray.Length; i++)
        {
            Ability ability = PlayerController.AbilityArray[i];
            unlocked[i] = ability.IsUnlocked();
            buttonMaskEnabled[i] = ability.CurrentAbilityState == Ability.AbilityState.InUse ||
                                   ability.CurrentAbilityState == Ability.AbilityState.OnCoolDown || ability.CoolDown > 0;
        }
    }

    /// <summary>
    /// Back from the background the cooldowns have moved on, so the buttons are read again.
    /// </summary>
    public void AppResumeReloadUI()
    {
        UpdateUnlocks();
    }

    /// <summary>
    /// The upgrade button of an ability, where the upgrade tutorial points.
    /// </summary>
    public Rect UpgradeButtonLoc(Ability ability)
    {
        return upgradeRects[System.Array.IndexOf(PlayerController.AbilityArray, ability)];
    }

    void Update()
    {
        if (UpdateUIFlag)
        {
            UpdateUIFlag = false;
            UpdateUnlocks();
        }

        for (int i = 0; i < buttonMaskEnabled.Length; i++)
        {
            Ability ability = PlayerController.AbilityArray[i];
            if (buttonMaskEnabled[i] && ability.CurrentAbilityState == Ability.AbilityState.Ready && ability.CoolDown == 0)
            {
                buttonMaskEnabled[i] = false;
            }
        }
    }

    void OnGUI()
    {
        GUI.depth = ABILITY_GUI_DEPTH;

        if (!ResourceManager.mainGUI.isDefaultGUI())
        {
            return;
        }

        for (int i = 0; i < PlayerController.AbilityArray.Length; i++)
        {
            if (!unlocked[i])
            {
                continue;
            }
            Ability ability = PlayerController.AbilityArray[i];

            GUI.DrawTexture(abilityRects[i], buttonMaskEnabled[i] ? ResourceManager.black60Pixel : ResourceManager.smallButtonTexture);
            if (GUI.Button(abilityRects[i], AbilityLabel(ability), abilityStyle) && mainGUI.IsGUIinteractable(GUI.depth))
            {
                ActivateClicked(i);
            }

            GUI.DrawTexture(upgradeRects[i], ResourceManager.black30Pixel);
            if (GUI.Button(upgradeRects[i], UpgradeLabel(ability), upgradeStyle) && mainGUI.IsGUIinteractable(GUI.depth))
            {
                UpgradeClicked(ability);
            }
        }
    }

    private string AbilityLabel(Ability ability)
    {
        if (ability.CurrentAbilityState == Ability.AbilityState.InUse)
        {
            return ability.AbilityShortName + "\nActive " + Mathf.CeilToInt(ability.Duration);
        }
        if (ability.CurrentAbilityState == Ability.AbilityState.OnCoolDown || ability.CoolDown > 0)
        {
            return ability.AbilityShortName + "\n" + GUIUtil.SecondsToMinutesPrettyString(ability.CoolDown);
        }
        return ability.AbilityShortName + "\nLv " + ability.Level;
    }

    private string UpgradeLabel(Ability ability)
    {
        if (ability.IsMaxLevel())
        {
            return "Max Level";
        }
        return "Upgrade (" + (ability.NextLevelRunicCost == 0 ? "Free" : ability.NextLevelRunicCost.ToString()) + ")";
    }

    private void ActivateClicked(int index)
    {
        if (!buttonMaskEnabled[index] && PlayerController.AbilityArray[index].ActivateAbility())
        {
            buttonMaskEnabled[index] = true;
        }
        else
        {
            ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.GenericError);
        }
    }

    /// <summary>
    /// Upgrades cost runic: a free one happens at once, a paid one asks first.
    /// </summary>
    private void UpgradeClicked(Ability ability)
    {
        if (ability.IsMaxLevel())
        {
            ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.GenericError);
        }
        else if (ability.NextLevelRunicCost == 0)
        {
            AttemptUpgrade(ability);
        }
        else
        {
            ResourceManager.PopupViewController.ShowPopup(new SpendRunicPopup(ability.AbilityShortName + " Level " + (ability.Level + 1),
                                                                              ability.NextLevelRunicCost, () => AttemptUpgrade(ability)));
        }
    }

    private void AttemptUpgrade(Ability ability)
    {
        if (PlayerController.attemptAbilityUpgrade(ability))
        {
            UpdateUnlocks();
            if (ability == PlayerController.Potion && GameData.IsTutorialEnabled(Struts.TutorialType.AbilityUpgrade))
            {
                GameData.DisableTutorial(Struts.TutorialType.AbilityUpgrade);
                ResourceManager.TutorialController.SetCrumb(Struts.TutorialType.AbilityUpgrade, false, false);
                AppEventsLogger.LogTutorial(Struts.TutorialType.AbilityUpgrade, true);
            }
            PFCloudSave.AttemptSave(false);
        }
    }
}
