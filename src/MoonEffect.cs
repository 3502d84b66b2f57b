/*
 * Shows moonFog only while the current biome is the Moon, rechecking on each biome change until
 * the object is destroyed.
 */
using UnityEngine;

public class MoonEffect : MonoBehaviour
{  
    [SerializeField]
    private GameObject moonFog;

    void Start()
    {
        GameData.BiomeChange += OnBiomeChange;
        // Applies the current biome at once.
        OnBiomeChange();
    }

    void OnDestroy()
    {
        GameData.BiomeChange -= OnBiomeChange;
    }

    void OnBiomeChange()
    {
        if (GameData.currentBiome.biomeLocation != Struts.Biomes.Moon)
        {
            moonFog.SetActive(false);
        }
        else
        {
            moonFog.SetActive(true);
        }
    }
}
