using UnityEngine;

/// <summary>
/// Shakes the main camera: a decaying quake for explosions and a steady tremble while the
/// pickaxe power is on fire.
/// </summary>
public class camAnimation : MonoBehaviour
{
    private const float FIRE_SHAKE_INTENSITY = 0.02f;

    private Vector3 originPosition;
    private float quakeIntensity;
    private float quakeDecay;
    private bool fireShake;

    void Awake()
    {
        originPosition = transform.localPosition;
    }

    void Update()
    {
        float intensity = 0f;
        if (quakeIntensity > 0)
        {
            intensity = quakeIntensity;
            quakeIntensity -= quakeDecay * Time.deltaTime;
        }
        if (fireShake)
        {
            intensity = Mathf.Max(intensity, FIRE_SHAKE_INTENSITY);
        }
        transform.localPosition = originPosition + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * intensity;
    }

    /// <summary>
    /// Starts at the intensity and loses the decay each second, e.g. (0.1, 0.05) lasts 2 s.
    /// </summary>
    public void TNTQuake(float intensity, float decay)
    {
        quakeIntensity = Mathf.Max(quakeIntensity, intensity);
        quakeDecay = decay;
    }

    public void pickaxePowerFireShake(bool enable)
    {
        fireShake = enable;
    }

    public void EndQuake()
    {
        quakeIntensity = 0f;
        fireShake = false;
        transform.localPosition = originPosition;
    }
}
