/*
 * Turns rain particles and the rain loop on or off when the biome changes. Leaving the Jungle
 * always stops them, while entering it starts them only on a random roll.
 */
using UnityEngine;

public class RainForestEffect : MonoBehaviour
{
    [SerializeField]
    private double ChanceOfRainPercent = 0.5;

    ParticleEmitter pRain;
    ParticleEmitter pSplash;

    public AudioSource RainLoop;
 
    void Start()
    {
        GameData.BiomeChange += OnRainForestChange;
       
        ParticleEmitter[] emitters;
 
        emitters = this.transform.GetComponentsInChildren<ParticleEmitter>();
 
        // Emitters are matched by child name; if no child has a name, that field stays unset.
        foreach (ParticleEmitter particleE in emitters)
        {
            if (particleE.name == "FX_Rain")
            {
                pRain = particleE; 
            }

            if (particleE.name == "FX_Spit")
            {
                pSplash = particleE; 
            }
        }
    }

    void OnDestroy()
    {
        GameData.BiomeChange -= OnRainForestChange;
    }

    void Update()
    {
       
    }

    void OnRainForestChange()
    { 
        if (GameData.currentBiome.biomeLocation == Struts.Biomes.Jungle)
        {
            if (ResourceManager.rand.NextDouble() < ChanceOfRainPercent)
            {
                pRain.emit = true;
                pSplash.emit = true;
                RainLoop.Play();
            }
        }
        else
        {
            pRain.emit = false;
            pSplash.emit = false;
            RainLoop.Stop();
        }
    }
}
