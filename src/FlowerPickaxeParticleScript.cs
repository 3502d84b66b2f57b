/*
 * Drives the flower particle system from the pickaxe power state. Charge levels raise the emission
 * rate and particle cap. Active bursts emission and, after one second, switches to spinning,
 * force-driven burnt particles. End stops emission, waits three seconds, resets the idle settings
 * and restarts the system.
 */
using UnityEngine;
using System.Collections;

public class FlowerPickaxeParticleScript : MonoBehaviour
{
    [SerializeField] private ParticleSystem flowerParticle;
    [SerializeField] private float delayEffect;
    [SerializeField] private Material burntMaterial;
    /// <summary>
    /// Unity particle module structs act as handles on the live system, so writes to these copies
    /// cached in Start change the particle system itself.
    /// </summary>
    private ParticleSystem.EmissionModule emissionModule;
    private ParticleSystem.RotationOverLifetimeModule rotationOverLifeModule;
    private ParticleSystemRenderer pSystemRenderer;
    private Material originalMaterialParticle;
    private ParticleSystem.ForceOverLifetimeModule forceOverLifeModule;
    private ParticleSystem.RotationOverLifetimeModule originalMinMaxRotation;
    void Start()
    {
        emissionModule = flowerParticle.emission;
        rotationOverLifeModule = flowerParticle.rotationOverLifetime;
        pSystemRenderer = GetComponent<ParticleSystemRenderer>();
        originalMaterialParticle = pSystemRenderer.sharedMaterial;
        forceOverLifeModule = flowerParticle.forceOverLifetime;
        PickaxePowerController.PickaxePowerEvent += CheckPowerState;
    }

    void CheckPowerState(PickaxePowerController.PowerState powerState)
    {
        switch (powerState)
        {
            case PickaxePowerController.PowerState.Active:
                StartCoroutine(startEffect(true));
                break;
            case PickaxePowerController.PowerState.End:
                StartCoroutine(startEffect(false));
                break;
            case PickaxePowerController.PowerState.LevelOne:
                // Higher charge steps raise both the rate and the cap; any state not listed here
                // leaves the current settings untouched.
                SetEmissionRateAndMaxParticles(10f,50);
                break;
            case PickaxePowerController.PowerState.LevelTwo:
                SetEmissionRateAndMaxParticles(100f,200);
                break;
            case PickaxePowerController.PowerState.Ready:
                SetEmissionRateAndMaxParticles(1f,5);
                break;
            default:
                break;
        }
    }

    void SetEmissionRateAndMaxParticles(float rate, int maxParticles)
    {
        emissionModule.rate = new ParticleSystem.MinMaxCurve(rate);
        flowerParticle.maxParticles = maxParticles;
    }

    IEnumerator startEffect(bool isEnabled)
    {
        if (isEnabled)
        {
            flowerParticle.maxParticles = 1000;
            emissionModule.rate = new ParticleSystem.MinMaxCurve(100f);
            yield return new WaitForSeconds(1f);
            // Two equal constants give every particle the same fixed Z rotation speed of 500.
            rotationOverLifeModule.z = new ParticleSystem.MinMaxCurve(500f,500);
            forceOverLifeModule.enabled = true;
            pSystemRenderer.sharedMaterial = burntMaterial;
        }
        else
        {
            // Emission drops to zero first, so for the next three seconds only particles that are
            // already alive remain, spinning slowly.
            emissionModule.rate = new ParticleSystem.MinMaxCurve(0);
            rotationOverLifeModule.z = new ParticleSystem.MinMaxCurve(5f, 5f);
            yield return new WaitForSeconds(3f);
            // Stopping before the reset and playing afterwards restarts the system cleanly with
            // the idle settings.
            flowerParticle.Stop();
            ResetParticleSettings();
            flowerParticle.Play();
        }
    }

    void ResetParticleSettings()
    {
        flowerParticle.maxParticles = 10;
        pSystemRenderer.sharedMaterial = originalMaterialParticle;
        emissionModule.rate = new ParticleSystem.MinMaxCurve(2f);
        forceOverLifeModule.enabled = false;
        // Two different constants make the idle rotation a random value per particle between 0 and
        // π/6 (about 0.52).
        rotationOverLifeModule.z = new ParticleSystem.MinMaxCurve((Mathf.PI/6),0f);
    }

    void OnDestroy()
    {
        PickaxePowerController.PickaxePowerEvent -= CheckPowerState;
    }
}
