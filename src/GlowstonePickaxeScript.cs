/*
 * When the power turns Active, plays a charge sound, dims the master light and, after one second,
 * brightens the glowstone light from 0 to 3. On End it fades the glowstone from 3 back to 0
 * without waiting and restores the master light. Destruction resets the master light.
 */
using UnityEngine;
using System.Collections;

public class GlowstonePickaxeScript : MonoBehaviour
{
    [SerializeField] private Light glowStoneLight;
    [SerializeField] private AudioClip flashCharge;
    void Start()
    {
        PickaxePowerController.PickaxePowerEvent += CheckPowerEvent;
    }

    void OnDestroy()
    {
        PickaxePowerController.PickaxePowerEvent -= CheckPowerEvent;
        MasterLightScript.masterLightScriptReference.ResetLightIntensity();
    }
    void CheckPowerEvent(PickaxePowerController.PowerState pstate)
    {
        if (pstate == PickaxePowerController.PowerState.Active)
        {
            ResourceManager.AudioManager.audioPlay(flashCharge);
            MasterLightScript.masterLightScriptReference.FadeLightIntensity(1, 0, false);
            StartCoroutine(fadeGlowStone(0, 3));
        }
        else if (pstate == PickaxePowerController.PowerState.End)
        {
            StartCoroutine(fadeGlowStone(3, 0, false));
            MasterLightScript.masterLightScriptReference.FadeLightIntensity(0, 1, false);
        }
        

    }

    IEnumerator fadeGlowStone(float startIntensity, float endIntensity, bool shouldWait = true)
    {
        if (shouldWait)
        {
             yield return new WaitForSeconds(1f);
        }
        // t grows by deltaTime each frame, so the fade lasts about one second at any frame rate;
        // halfway through, at 0.5 s, the intensity is Lerp(0, 3, 0.5) = 1.5.
        for (float t = 0f; t < 1; t += Time.deltaTime/1.0f)
        {
            glowStoneLight.intensity = Mathf.Lerp(startIntensity, endIntensity, t);
            yield return new WaitForEndOfFrame();
        }
        // The loop ends before t reaches 1, so the final value is set here to land exactly on
        // endIntensity.
        glowStoneLight.intensity = endIntensity;

    }
       
}
