/*
 * Turns on the shared rain effects while this pickaxe exists, as long as the graphics quality
 * setting is above zero, and rechecks whenever the quality changes. When the object is destroyed
 * it switches all of them off.
 */
using UnityEngine;

public class AlienPickaxeEffectScript : MonoBehaviour
{
    void Start()
    {
        GameData.QualityChange += CheckQualitySettings;
        CheckQualitySettings();
    }

    void OnDestroy()
    {
        // The first entry stands for the whole array: the effects are switched off only if that
        // entry is currently enabled.
        if (ResourceManager.rainEffects != null && ResourceManager.rainEffects[0].enabled)
        {
            for (int i = 0; i < ResourceManager.rainEffects.Length; i++)
            {
                ResourceManager.rainEffects[i].enabled = false;
            }
        }
        GameData.QualityChange -= CheckQualitySettings;
    }

    private void CheckQualitySettings()
    {
        if (GameData.gfxQualitySetting > 0)
        {
            for (int i = 0; i < ResourceManager.rainEffects.Length; i++)
            {
                ResourceManager.rainEffects[i].enabled = true;
            }
        }
    }
}
