/*
 * Plays the transition to a new biome: after an optional delay it tints and plays this object's
 * particle system, or spawns a prefab effect for Mesa, Ocean and Moon, and plays the matching
 * sound. Then it resets the block crack and makes the biome active in GameData. The new biome
 * takes effect only at the end of the coroutine, so GameData still reports the old biome while the
 * effect runs.
 */
using UnityEngine;
using System.Collections;

public class psBiomeChange : MonoBehaviour {

    [SerializeField] AudioSource audioSource;
    [SerializeField] AudioClip plainBiomeAudioEffect;
    [SerializeField] AudioClip desertBiomeAudioEffect;
    [SerializeField] AudioClip snowBiomeAudioEffect;
    [SerializeField] AudioClip caveBiomeAudioEffect;
    [SerializeField] AudioClip netherBiomeAudioEffect;
    [SerializeField] AudioClip mesaBiomeAudioEffect;
    [SerializeField] AudioClip jungleBiomeAudioEffect;
    [SerializeField] AudioClip moonBiomeAudioEffect;

    [SerializeField] AudioClip winterBiomeAudioEffect;


    public void changeBiome(Struts.Biomes rBiome, float delay = 0f) {
        StartCoroutine(psChangeBiome(rBiome, delay));
    }

    ParticleSystem biomePS;

    IEnumerator psChangeBiome(Struts.Biomes rBiome, float delay = 0f) {
        // Fetched again on each run because the switch may set the field to null for prefab-based
        // biomes.
        biomePS = gameObject.GetComponent<ParticleSystem>();

        yield return new WaitForSeconds(delay);

        // Remove Snow if it exists; this is a fallback; usually it should be done by the AudioManager at the world generation process.
        if (GameData.ACTIVE_SEASON == Struts.SpecialEvent.Winter || GameData.ACTIVE_SEASON == Struts.SpecialEvent.NewYear) {
            // Snowfall stops only during the Winter or NewYear season, and only when the target is
            // not Snow.
            if (rBiome != Struts.Biomes.Snow)
            {
                ResourceManager.particleSnowFall.Stop();
            }
        }
        
        switch (rBiome) {
            case Struts.Biomes.Desert:
                biomePS.startColor = new Color(.87f, .87f, .4f, 1);
                audioSource.PlayOneShot(desertBiomeAudioEffect);
                break;

            case Struts.Biomes.Snow:
                biomePS.startColor = new Color(1, 1, 1);

                // Snow during Winter or NewYear uses the seasonal clip instead of the normal snow
                // sound.
                if (GameData.ACTIVE_SEASON == Struts.SpecialEvent.Winter || GameData.ACTIVE_SEASON == Struts.SpecialEvent.NewYear) {
                    audioSource.PlayOneShot(winterBiomeAudioEffect);
                } else {
                    audioSource.PlayOneShot(snowBiomeAudioEffect);
                }
                break;

            case Struts.Biomes.Cave:
                biomePS.startColor = new Color(.5f, .5f, .5f, 1);
                audioSource.PlayOneShot(caveBiomeAudioEffect);
                break;

            case Struts.Biomes.Plain:
                biomePS.startColor = new Color(.08f, .5f, .0f);
                audioSource.PlayOneShot(plainBiomeAudioEffect);
                break;
            
            case Struts.Biomes.Nether:
                biomePS.startColor = new Color(.32f, .00f, .32f);
                audioSource.PlayOneShot(netherBiomeAudioEffect);
                break;

            case Struts.Biomes.Mesa:
                // Mesa, Ocean and Moon use prefab effects and play no clip; clearing biomePS keeps
                // the shared system from playing below.
                biomePS = null;

                Instantiate(Resources.Load("Prefabs/Biomes/MesaBiomeEffect"));
                yield return new WaitForSeconds(0.5f);
                break;

            case Struts.Biomes.Jungle:
                biomePS.startColor = new Color32(125, 255, 0, 255);
                audioSource.PlayOneShot(jungleBiomeAudioEffect);
                break;

            case Struts.Biomes.Ocean:
                biomePS = null;

                // Ambient Stuff.
                if(ResourceManager.OceanBiomeEffect == null) {
                    ResourceManager.OceanBiomeEffect = Instantiate(Resources.Load("Prefabs/Biomes/OceanBiomeEffect")) as GameObject;
                }
                break;

            case Struts.Biomes.Moon:
                biomePS = null;

                Instantiate(Resources.Load("Prefabs/Biomes/MoonBiomeEffect"));
                // Moon with a delay of 1 waits 1 + 1.75 + 0.5, so the biome becomes active 3.25
                // seconds after the call.
                yield return new WaitForSeconds(1.75f);
                break;


            default:
                // Any biome not listed gets a green tint with the plains sound.
                biomePS.startColor = new Color(.0f, .5f, .0f);
                audioSource.PlayOneShot(plainBiomeAudioEffect);
                break;
        }

        if (biomePS != null) {
            biomePS.Play();
        }

        yield return new WaitForSeconds(0.5f);


        ResourceManager.BlockLevelManager.resetCrack();
        GameData.setActiveBiome(rBiome, false);
    }
}
