/*
 * Runs the ocean biome visuals and audio. On start it plays a water-fall intro when the biome is
 * not yet Ocean, then settles into the ocean state. It listens to biome, quality and pickaxe-power
 * events, and leaving the Ocean biome clears shared state and destroys the object after a short
 * delay. Reflection objects follow the quality setting, and the main camera's culling mask is
 * reset to all layers when the effect ends.
 */
using System.Collections;
using UnityEngine;

public class OceanEffectScript : MonoBehaviour
{
    [SerializeField]
    private GameObject OceanBiomeEffect;

    [SerializeField]
    private GameObject OceanTransitionEffect;

    [SerializeField]
    private GameObject OceanCameras;

    [SerializeField]
    private GameObject WaterLayer;

    [SerializeField]
    private GameObject CausticEffect;

    [SerializeField]
    private GameObject SkyReflection;

    [SerializeField]
    private AudioSource AudioSource;

    [SerializeField]
    private AudioClip WaterFallSfx;

    [SerializeField]
    private AudioClip WaterFallSfxIntro;

    [SerializeField]
    private float TimeOfOceanFadingIn = 2f;

    [SerializeField]
    private float TimeOfOceanFadingOut = 0.5f;

    /// <summary>
    /// Start and end positions of the sky reflection; only the z value is animated.
    /// </summary>
    private Vector3 InitialSkyReflectionPosition = new Vector3(-18.77f, -2f, -18.5f);
    private Vector3 EndSkyReflectionPosition = new Vector3(-18.77f, -2f, 12.79f);

    private bool isABiomeChange;

    private float originalGravity;

    void Start()
    {
        // Gravity captured at start for comparison when the effect is destroyed.
        originalGravity = GameData.CurrentBiomeGravity;
        // Each subscription here is removed in OnDestroy, so a destroyed effect gets no more event
        // calls.
        GameData.BiomeChange += CheckBiomeStatus;
        GameData.QualityChange += EnableWaterReflectionEffect;
        PickaxePowerController.PickaxePowerEvent += CheckBiomeStatusEndFire;
        StartCoroutine(InitBiomeEffects());
    }

    void OnDestroy()
    {
        GameData.BiomeChange -= CheckBiomeStatus;
        GameData.QualityChange -= EnableWaterReflectionEffect;
        PickaxePowerController.PickaxePowerEvent -= CheckBiomeStatusEndFire;
        if (GameData.CurrentBiomeGravity == originalGravity)
        {
            GameData.CurrentBiomeGravity = originalGravity;
        }
        GameData.UpdateGravity();
        // A mask of -1 sets every bit, so the main camera renders all layers again.
        Camera.main.cullingMask = -1;
        ResourceManager.AudioManager.SetOceanAudioStatus(false);
    }

    IEnumerator InitBiomeEffects()
    {
        // The intro only plays when the biome has not switched to Ocean yet; otherwise the code
        // goes straight to the final state below.
        if (GameData.currentBiome.biomeLocation != Struts.Biomes.Ocean)
        {
            SkyReflection.transform.localPosition = InitialSkyReflectionPosition;
            OceanTransitionEffect.SetActive(true);
            AudioSource.PlayOneShot(WaterFallSfxIntro);
            yield return new WaitForSeconds(0.5f);
            AudioSource.PlayOneShot(WaterFallSfx, 0.75f);
            EnableWaterReflectionEffect();
            float t = 0f;
            while (t < 1f)
            {
                SkyReflection.transform.localPosition = new Vector3(InitialSkyReflectionPosition.x,InitialSkyReflectionPosition.y,Mathf.Lerp(-6.9f, 12.79f, t));
                yield return new WaitForEndOfFrame();
                // With TimeOfOceanFadingIn at 2, t grows by deltaTime/2 per frame, so the
                // reflection's z moves from -6.9 to 12.79 in about two seconds, passing 2.945 at t
                // = 0.5.
                t += Time.deltaTime / TimeOfOceanFadingIn;
            }
            OceanTransitionEffect.SetActive(false);
            OceanBiomeEffect.SetActive(true);
            
            

        }
        // Final state, reached on both paths: ocean audio on, reflection at its end position,
        // reflection settings refreshed.
        ResourceManager.AudioManager.SetOceanAudioStatus(true);
        SkyReflection.transform.localPosition = EndSkyReflectionPosition;
        EnableWaterReflectionEffect();
        OceanBiomeEffect.SetActive(true);
    }

    void CheckBiomeStatusEndFire(PickaxePowerController.PowerState powerState)
    {
        // Only the End state rechecks the biome, so a removal skipped while the Trident power was
        // active is retried when the power ends.
        if(powerState == PickaxePowerController.PowerState.End)
        {
            CheckBiomeStatus();
        }
    }

    void CheckBiomeStatus()
    {
        if (GameData.currentBiome.biomeLocation != Struts.Biomes.Ocean)
        {
            // Dont turn off the ocean effect when using TRIDENT ability
            if (PickaxePowerController.IsActive && PickaxeController.ActivePickaxe == Pickaxe.Trident)
            {
                return;
            }

            StartCoroutine(delayDestroyEffect());
        }
    }

    private IEnumerator delayDestroyEffect()
    {
        yield return new WaitForSeconds(0.3f); //wait for the water to go all the way down and show the new biome.
        // Clears the shared ResourceManager reference and turns ocean audio off before the object
        // goes away.
        ResourceManager.OceanBiomeEffect = null;
        ResourceManager.AudioManager.SetOceanAudioStatus(false);
        Camera.main.cullingMask = -1;
        isABiomeChange = true;
        if (this.gameObject != null)
        {
            Destroy(this.gameObject);
        }
    }

    void EnableWaterReflectionEffect()
    {
        // Quality below 1 turns every reflection object off; otherwise the main camera draws only
        // the Water layer, the mask being 1 shifted by the layer index, such as 16 for layer 4.
        if (GameData.gfxQualitySetting < 1)
        {
            OceanCameras.SetActive(false);
            WaterLayer.SetActive(false);
            SkyReflection.SetActive(false);
            CausticEffect.SetActive(false);
            Camera.main.cullingMask = -1;
        }
        else
        {
            OceanCameras.SetActive(true);
            WaterLayer.SetActive(true);
            SkyReflection.SetActive(true);
            CausticEffect.SetActive(true);
            Camera.main.cullingMask = 1 << LayerMask.NameToLayer("Water");
        }
    }
}
