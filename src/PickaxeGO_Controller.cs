/*
 * Swaps the pickaxe model in the scene. The chosen pickaxe is made active in PickaxeController,
 * the old object named Pickaxe is destroyed, and the new prefab is spawned at a given rotation and
 * stored in ResourceManager. The public entry points differ in the starting rotation and the spin
 * call that follows; setActivePickaxe either swaps at once or only starts a spin-out on the
 * current model.
 */
using UnityEngine;

public static class PickaxeGO_Controller
{
    /// <summary>
    /// Held true across a swap, including while PickaxeChange runs, and
    /// PickaxePowerController.SetState ignores every call made during that time.
    /// </summary>
    public static bool isSwitchingPickaxe = false;
    public static float AccelFilterValue = 0.1f;
    public static float AccelImpactMin = 1.5f;

    public static event System.Action PickaxeChange;

    public static void pickaxeUpgradeSwitch(Pickaxe newPick)
    {
        pickaxeGameObjectSwap(newPick, new Vector3(0, 0, 315));
        ResourceManager.PickaxeScript.UnlockSpinIn();
    }

    public static void setActivePickaxe(Pickaxe requestedPick, bool withAnimation, bool firstRun = false)
    {
        if (PickaxeController.IsLocked(requestedPick))
            return;

        // Reselecting the active pickaxe changes nothing unless firstRun is set, but the switch
        // event below still fires.
        if (requestedPick != PickaxeController.ActivePickaxe || firstRun)
        {
            if (withAnimation)
            {
                ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.SwitchPick, 0.4f);

                if (ResourceManager.PickaxeScript != null)
                {
                    ResourceManager.PickaxeScript.SwitchSpinOut(requestedPick);
                }
            }
            else
            {
                pickaxeGameObjectSwap(requestedPick, new Vector3(0, 0, 0));
                // The swap leaves stopAccel true, so the instant path turns it back on here.
                ResourceManager.PickaxeScript.stopAccel = false;
            }
        }

        PickaxeController.SignalPickaxeSwitchEvent();
    }

    public static void animateToPickaxeFromSwitch(Pickaxe newPick)
    {
        pickaxeGameObjectSwap(newPick, new Vector3(0, 0, 180));
        ResourceManager.PickaxeScript.SwitchSpinIn();
    }

    private static void pickaxeGameObjectSwap(Pickaxe newPickaxe, Vector3 initalEulerAngles)
    {
        bool switched = PickaxeController.setActivePickaxe(newPickaxe);
        if (!switched)
            return;

        isSwitchingPickaxe = true;

        if (GameObject.Find("Pickaxe") != null)
            GameObject.Destroy(GameObject.Find("Pickaxe"));

        // A pickaxe whose string form is X loads Model/Pickaxes/XPickaxe.
        var pickaxe = Object.Instantiate(Resources.Load("Model/Pickaxes/" + newPickaxe + "Pickaxe")) as GameObject;

        ResourceManager.PickaxeScript = pickaxe.GetComponent<PickaxeScript>();
        ResourceManager.PickaxeScript.stopAccel = true;
        pickaxe.transform.eulerAngles = initalEulerAngles;
        pickaxe.name = "Pickaxe";
        ResourceManager.PickaxeInScene = pickaxe;

        if (PickaxeChange != null)
            PickaxeChange();

        isSwitchingPickaxe = false;
    }
}
