using UnityEngine;
using System.Collections;

/// <summary>
/// The scene's main light. Pickaxe powers dim and restore it; intensities are given as a
/// fraction of its normal intensity (1 = normal, 0 = dark).
/// </summary>
public class MasterLightScript : MonoBehaviour
{
    public static MasterLightScript masterLightScriptReference;

    private const float FADE_TIME = 1.0f;

    private Light masterLight;
    private float defaultIntensity = 1f;
    // A newer fade makes an older one stop.
    private int fadeId;

    void Awake()
    {
        masterLightScriptReference = this;
        masterLight = GetComponent<Light>();
        defaultIntensity = masterLight.intensity;
    }

    /// <summary>
    /// Fades from one fraction to the other over a second; resetAtEnd snaps back to the normal
    /// intensity once the fade is done.
    /// </summary>
    public void FadeLightIntensity(float from, float to, bool resetAtEnd)
    {
        fadeId++;
        StartCoroutine(fadeLight(fadeId, from, to, resetAtEnd));
    }

    private IEnumerator fadeLight(int id, float from, float to, bool resetAtEnd)
    {
        for (float t = 0f; t < 1f; t += Time.deltaTime / FADE_TIME)
        {
            if (id != fadeId) yield break;
            masterLight.intensity = defaultIntensity * Mathf.Lerp(from, to, t);
            yield return null;
        }
        if (id != fadeId) yield break;
        masterLight.intensity = defaultIntensity * to;
        if (resetAtEnd) ResetLightIntensity();
    }

    public void ResetLightIntensity()
    {
        fadeId++;
        masterLight.intensity = defaultIntensity;
    }

    public void SetShadows(bool enabled)
    {
        masterLight.shadows = enabled ? LightShadows.Soft : LightShadows.None;
    }
}
