/*
 * Reacts to the power controller's Active state. It plays a storm sound and dims the master light,
 * then after 1.5 s flashes the screen white with a sound and a camera shake, and fades the light
 * back up. OnDestroy restores the light and the fade, and leaves the static event.
 */
using EZCameraShake;
using static ResourceManager;
using System.Collections;
using UnityEngine;

public class LightningPickaxeScript : MonoBehaviour {

    [SerializeField]
    private AudioClip startOfLightningStormAudio;

    [SerializeField]
    private AudioClip flashLightAudio;

    private float startIntensity;

    private float endInensity;


    // Use this for initialization
    void Start () {
        PickaxePowerController.PickaxePowerEvent += CheckPowerEvent;
	}

    private void OnDestroy() {
        MasterLightScript.masterLightScriptReference.ResetLightIntensity();
        ResourceManager.FadeGUI.ResetFade();
        PickaxePowerController.PickaxePowerEvent -= CheckPowerEvent;
    }

    private void CheckPowerEvent(PickaxePowerController.PowerState powerState) {
        if (powerState == PickaxePowerController.PowerState.Active) {
            StartCoroutine(lightningStorm(true));
        }
    }

    private IEnumerator lightningStorm(bool isStarting) {
        ResourceManager.AudioManager.audioPlay(startOfLightningStormAudio,1);
        // Fades the intensity from 1.0 to 0.3; the last call in this coroutine reverses that range
        // back to 1.0.
        MasterLightScript.masterLightScriptReference.FadeLightIntensity(1.0f, 0.3f, false);
        yield return new WaitForSeconds(1.5f);
        if (isStarting) {
            ResourceManager.AudioManager.audioPlay(flashLightAudio, 1);
            ResourceManager.FadeGUI.SetColor(Color.white);
            ResourceManager.FadeGUI.FadeIn(0.1f);
            yield return new WaitForSeconds(0.1f);
            ResourceManager.FadeGUI.FadeOut(0.5f);
            // The shake starts as the white overlay begins its 0.5 s fade-out.
            CameraShaker.Instance.ShakeOnce(3.0f, 16.29f, 1.0f, 1.0f, new Vector3(0.4f, 0.15f, 0), new Vector3(0, 0, 0));
        }
        MasterLightScript.masterLightScriptReference.FadeLightIntensity(0.3f, 1.0f, true);
    }
}
