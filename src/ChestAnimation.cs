using UnityEngine;
using System.Collections;

/// <summary>
/// On the chest prefabs: the chest spins in, waits for a tap, opens, shows what it held
/// (ChestRewardView) and shrinks away. Each step hands back to GameData.Chest_stateMachine.
/// </summary>
public class ChestAnimation : MonoBehaviour
{
    private const float SPIN_TIME = 1.0f;
    private const float CLOSE_TIME = 0.5f;

    private Vector3 fullScale;
    private Struts.ChestSize chestSize;
    private bool readyToOpen;
    private ChestRewardView rewardView;

    private GUIStyle tapStyle;
    private string tapString = "Tap to open!";

    void Awake()
    {
        fullScale = transform.localScale;
        if (fullScale == Vector3.zero) fullScale = Vector3.one;
        transform.localScale = Vector3.zero;
    }

    public void SpinGrowIn(Struts.ChestSize size)
    {
        chestSize = size;
        readyToOpen = false;
        transform.localScale = Vector3.zero;
        LeanTween.rotateLocal(gameObject, new Vector3(0f, 360f, 0f), SPIN_TIME);
        LeanTween.scale(gameObject, fullScale, SPIN_TIME).setEaseOutBack().setOnComplete(() => {
            readyToOpen = true;
        });
    }

    public void OpenChest(Struts.ChestSize size)
    {
        readyToOpen = false;
        chestSize = size;
        ResourceManager.psChest.adjustEmissionRate(chestSize);
        ResourceManager.psChest.play();
        // A small hop as the lid bursts open.
        LeanTween.scale(gameObject, fullScale * 1.2f, 0.15f).setOnComplete(() => {
            LeanTween.scale(gameObject, fullScale, 0.15f);
        });
    }

    public void sendChestToGUI(ChestDrops chest)
    {
        float itemWidth = Screen.height * 0.09f;
        float width = GUIextensions.IsLandscape ? Screen.width * 0.5f : Screen.width * 0.84f;
        Rect windowRect = new Rect((Screen.width - width) / 2f, Screen.height * 0.18f, width, itemWidth * 6.5f);
        rewardView = new ChestRewardView(windowRect, chest);
    }

    /// <summary>
    /// The reward window shrinks for a moment before it is dropped.
    /// </summary>
    public void clearChestGUI()
    {
        StartCoroutine(clearAfter(0.3f));
    }

    private IEnumerator clearAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        rewardView = null;
    }

    public void CloseChest()
    {
        ResourceManager.psChest.stop();
        LeanTween.scale(gameObject, Vector3.zero, CLOSE_TIME).setOnComplete(() => {
            GameData.Chest_stateMachine(Struts.Chest_state.DisableChest);
        });
    }

    void OnGUI()
    {
        if (rewardView != null)
        {
            rewardView.DrawWindow();
            // The window sets the main GUI's depth; it is raised so it sits above the menus.
            GUI.depth = 2;
            return;
        }

        if (readyToOpen)
        {
            GUI.depth = 2;
            if (tapStyle == null)
            {
                tapStyle = new GUIStyle(GUIUtil.baseTextStyle);
                tapStyle.alignment = TextAnchor.MiddleCenter;
                tapStyle.fontSize = GUIUtil.FontSizeCalc(tapStyle, tapString, new Vector2(Screen.width * 0.6f, Screen.height * 0.06f));
            }
            GUI.Label(new Rect(Screen.width * 0.2f, Screen.height * 0.7f, Screen.width * 0.6f, Screen.height * 0.06f), tapString, tapStyle);
            // A tap on the chest (where the block was) opens it.
            if (GUI.Button(mainGUI.TouchClickLocation, GUIContent.none, GUIStyle.none))
            {
                readyToOpen = false;
                GameData.Chest_stateMachine(Struts.Chest_state.OpenChest);
            }
        }
    }
}
