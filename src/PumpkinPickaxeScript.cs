/*
 * Plays a night scene while the pickaxe power is active: on Active it dims the master light,
 * brightens the pickaxe and moon lights and raises the moon and fog, and on End it runs the same
 * steps in reverse. Start and OnDestroy both reset to starting values and add or remove the
 * power-event handler.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PumpkinPickaxeScript : MonoBehaviour
{
    [SerializeField]
    private Light moonLight, pickaxeLight;
    [SerializeField]
    private GameObject moonObject, fogObject;

    /// <summary>
    /// Not assigned in this class, so it stays 0 and the moon rises from y 0.
    /// </summary>
    private float moonStartPosition;
    private float fogStartPosition = -3.4f, fogEndPosition = -0.31f, moonEndPosition = 3.34f;
    /// <summary>
    /// Not assigned in this class either, so each stays 0; reset and fade-out end at zero
    /// intensity.
    /// </summary>
    private float moonLightMinIntensity, mainLightMinIntensity, pickaxeLightMinIntensity;
    private float moonLightMaxIntensity = 1.5f, pickaxeLightMaxIntensity = 2f;

    /// <summary>
    /// Applied to moonLight on reset, while moveMoon moves moonObject.
    /// </summary>
    private Vector3 moonPosition = new Vector3(0, 0, -0.6f);

    private void Start()
    {
        ResetEffects();
        PickaxePowerController.PickaxePowerEvent += CheckPowerState;
    }

    void OnDestroy()
    {
        ResetEffects();
        PickaxePowerController.PickaxePowerEvent -= CheckPowerState;
    }

    void ResetEffects()
    {
        moonLight.intensity = moonLightMinIntensity;
        pickaxeLight.intensity = pickaxeLightMinIntensity;
        MasterLightScript.masterLightScriptReference.ResetLightIntensity();
        moonLight.transform.localPosition = moonPosition;
        fogObject.transform.localPosition = new Vector3(fogObject.transform.localPosition.x, fogStartPosition, fogObject.transform.localPosition.z);
    }

    void CheckPowerState(PickaxePowerController.PowerState powerState)
    {
        // Other power states are ignored.
        if (powerState == PickaxePowerController.PowerState.Active)
        {
            StartEffect();
        }
        else if (powerState == PickaxePowerController.PowerState.End)
        {
            EndEffect();
        }
    }

    /// <summary>
    /// Like the other two helpers, t grows by deltaTime / rate, so rate is the duration in seconds,
    /// 1 by default; the last line snaps to the exact end, which the loop never writes.
    /// </summary>
    IEnumerator moveMoon(float startPosition, float endPosition, float rate = 1.0f)
    {
        float t = 0;
        while (t < 1.0f)
        {
            moonObject.transform.localPosition = new Vector3(moonObject.transform.localPosition.x, Mathf.Lerp(startPosition, endPosition, t), moonObject.transform.localPosition.z);
            yield return new WaitForEndOfFrame();
            t += Time.deltaTime / rate;
        }
        moonObject.transform.localPosition = new Vector3(moonObject.transform.localPosition.x, endPosition, moonObject.transform.localPosition.z);
    }

    IEnumerator fadeLight(Light lightObject, float startIntensity, float endIntensity, float rate = 1.0f)
    {
        float t = 0;
        while (t < 1.0f)
        {
            lightObject.intensity = Mathf.Lerp(startIntensity, endIntensity, t);
            yield return new WaitForEndOfFrame();
            t += Time.deltaTime / rate;
        }
        lightObject.intensity = endIntensity;
    }

    IEnumerator moveFog(float startPosition, float endPosition, float rate = 1.0f)
    {
        float t = 0;
        while (t < 1.0f)
        {
            fogObject.transform.localPosition = new Vector3(fogObject.transform.localPosition.x, Mathf.Lerp(startPosition, endPosition, t), fogObject.transform.localPosition.z);
            yield return new WaitForEndOfFrame();
            t += Time.deltaTime / rate;
        }
        fogObject.transform.localPosition = new Vector3(fogObject.transform.localPosition.x, endPosition, fogObject.transform.localPosition.z);
    }

    void StartEffect()
    {
        // EndEffect passes the swapped values, so the master light returns the way it came.
        MasterLightScript.masterLightScriptReference.FadeLightIntensity(1.0f, 0.25f, false);
        StartCoroutine(fadeLight(pickaxeLight, pickaxeLightMinIntensity, pickaxeLightMaxIntensity));
        StartCoroutine(fadeLight(moonLight, moonLightMinIntensity, moonLightMaxIntensity));
        StartCoroutine(moveMoon(moonStartPosition, moonEndPosition));
        StartCoroutine(moveFog(fogStartPosition, fogEndPosition));
    }

    void EndEffect()
    {
        MasterLightScript.masterLightScriptReference.FadeLightIntensity(0.25f, 1.0f, true);
        // Each helper starts from a fixed value, not from the current one, so an End arriving
        // mid-fade jumps to the max values first.
        StartCoroutine(fadeLight(pickaxeLight, pickaxeLightMaxIntensity, pickaxeLightMinIntensity));
        StartCoroutine(fadeLight(moonLight, moonLightMaxIntensity, moonLightMinIntensity));
        StartCoroutine(moveMoon(moonEndPosition, moonStartPosition));
        StartCoroutine(moveFog(fogEndPosition, fogStartPosition));
    }

}
