/*
 * Applies per-biome ambient effects and gravity whenever GameData raises BiomeChange, and spawns
 * creeper explosion particles when graphics quality allows.
 */
using UnityEngine;

public class ParticleSystemManager : MonoBehaviour {

    [SerializeField] GameObject CreepParticleSystem;

    void Start() {
        // The handler runs once right away so the biome already active gets its effect and
        // gravity; OnDestroy unsubscribes so the static event stops calling a destroyed object.
        GameData.BiomeChange += OnBiomeChange;
        OnBiomeChange();
    }

    void OnDestroy() {
        GameData.BiomeChange -= OnBiomeChange;
    }

    void OnBiomeChange() {
        Struts.Biomes currBiome = GameData.currentBiome.biomeLocation;

        if (currBiome == Struts.Biomes.Ocean) {
            // The ocean effect is stored on ResourceManager and created only if missing, so this
            // and psBiomeChange share one instance.
            if(ResourceManager.OceanBiomeEffect == null) {
                ResourceManager.OceanBiomeEffect = Instantiate(Resources.Load("Prefabs/Biomes/OceanBiomeEffect")) as GameObject;
            }
        }

        UpdateGravity();
    }

    void UpdateGravity() {
        if (GameData.currentBiome.biomeLocation == Struts.Biomes.Moon) {
            // No gravity
            GameData.CurrentBiomeGravity = 0;
        } else if (GameData.currentBiome.biomeLocation == Struts.Biomes.Ocean) {
            // Ocean buoyancy, L2sP
            GameData.CurrentBiomeGravity = 2.45f;
        } else {
            // Earth classic
            GameData.CurrentBiomeGravity = GameData.GRAVITY_CONSTANT;
        }

        GameData.UpdateGravity();
    }
    
    public void OnCreepExplosion() {
        // Quality setting 0 skips the explosion particles entirely.
        if (GameData.gfxQualitySetting > 0) {
            Instantiate(CreepParticleSystem);
        }
    }
}
