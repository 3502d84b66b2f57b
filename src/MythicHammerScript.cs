/*
 * Gives the pickaxe a timed power mode driven by PickaxePowerController events. On Active, the
 * pickaxe slides to a power position while a spawned dummy pickaxe tweens alongside it. After one
 * second the master light dims and every touch or swing pick also triggers an extra swing, block
 * hit and pick payout. On End, both pickaxes tween back, the light is restored, the extra handlers
 * are removed and the dummy is destroyed a second later, so the two phases share the dummy and the
 * starting X fields.
 */
using System.Collections;
using SWS;
using UnityEngine;

public class MythicHammerScript : MonoBehaviour
{
    [SerializeField]
    private GameObject MythicHitEffect;

    [SerializeField]
    private PickaxeScript PickaxeParentScript;

    [SerializeField]
    private float pickaxePowerPosition;

    [SerializeField]
    private float dummyPickaxePosition;

    [SerializeField]
    private float timePickaxePowerPosition;

    [SerializeField]
    private GameObject dummyPickaxePrefab;

    [SerializeField]
    private AudioClip[] HitEffects;

    private GameObject dummyPickaxe;
    private float initialPickaxePositionX;
    private float initialDummyPickaxePositionX = -6;

    private WaitForSeconds oneSecond = new WaitForSeconds(1);

    // Start is called before the first frame update
    void Start()
    {
        // Recorded once as the X the pickaxe returns to when the power ends.
        initialPickaxePositionX = gameObject.transform.position.x;

        PickaxePowerController.PickaxePowerEvent += CheckPickaxePowerEvent;
    }

    private void OnDestroy()
    {
        PickaxePowerController.PickaxePowerEvent -= CheckPickaxePowerEvent;
    }

    private void CheckPickaxePowerEvent(PickaxePowerController.PowerState powerState)
    {
        if (powerState == PickaxePowerController.PowerState.Active)
        {
            StartCoroutine(SetupPickaxePower(true));
        }
        else if (powerState == PickaxePowerController.PowerState.End)
        {
            StartCoroutine(SetupPickaxePower(false));
        }
    }

    private IEnumerator SetupPickaxePower(bool shouldEnable)
    {
        if (shouldEnable)
        {
            PickaxeParentScript.MovePickaxeToDestination(pickaxePowerPosition, timePickaxePowerPosition);

            dummyPickaxe = Instantiate(dummyPickaxePrefab);
            LeanTween.moveX(dummyPickaxe, dummyPickaxePosition, timePickaxePowerPosition);

            // The extra handlers are only attached after this one-second delay, so picks during
            // the slide-in get no double effect.
            yield return oneSecond;

            MasterLightScript.masterLightScriptReference.FadeLightIntensity(1f, .6f, false);
            
            GameData.TouchPickEvent += DoubleTouchPick;
            GameData.SwingPickEvent += DoubleTouchPick;
        }
        else
        {
            PickaxeParentScript.MovePickaxeToDestination(initialPickaxePositionX, timePickaxePowerPosition);
            LeanTween.moveX(dummyPickaxe, initialDummyPickaxePositionX, timePickaxePowerPosition);

            MasterLightScript.masterLightScriptReference.FadeLightIntensity(.6f, 1f, true);

            GameData.TouchPickEvent -= DoubleTouchPick;
            GameData.SwingPickEvent -= DoubleTouchPick;

            yield return oneSecond;

            // Destroyed one second after the return tween starts, giving that tween time to run.
            Destroy(dummyPickaxe);
        }
    }

    private void DoubleTouchPick(int pickGain, string pickGainStr, bool critical, double blockDamage)
    {
        // The hit effects run from the swing's callback, while damage and pick gain are applied
        // right away with the event's values.
        PickaxeParentScript.SwingPickaxe(CallBackForEffect);

        ResourceManager.BlockLevelManager.blockLevelHit(blockDamage, false);

        GameData.EarnPicks(pickGain);
        ResourceManager.GUI_pointsHUD.displayPickPlus(pickGainStr, false, critical);
    }

    private void CallBackForEffect()
    {
        // Random.Range with ints excludes the upper bound, so every index is valid; HitEffects
        // needs at least one clip.
        ResourceManager.AudioManager.audioPlay(HitEffects[Random.Range(0, HitEffects.Length)], 1);

        EZCameraShake.CameraShaker.Instance.ShakeOnce(1f, 10f, 0.1f, 0.1f,
                new Vector3(0.4f, 0.15f, 0f),
                new Vector3(0f, 0f, 0f));

        Destroy(Instantiate(MythicHitEffect), 2);
    }
}
