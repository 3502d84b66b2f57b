/*
 * Drives a glow shader on the prefab's renderers. On each pickaxe upgrade or switch it copies the
 * active pickaxe's glow colour into the shared materials and records whether that pickaxe glows.
 * While it does, Update writes the GUI's GlowAlphaLerp as the glow strength every frame.
 */
using UnityEngine;

public class PickaxeGlowScript : MonoBehaviour
{
    // renderers in prefab (not instances)
    [SerializeField]
    private Renderer[] baseRenderers;

    private Texture glowTexture;
    private string textureColorName = "_MKGlowTexColor";
    private string textureStrengthName = "_MKGlowTexStrength";

    private Color colorGlow;
    private bool glowEnabled;

    void Start()
    {
        // Strength starts at 0, so no glow shows before the first CheckTextureUpdate.
        SetTextureFloatStrength(0f);
        SetTextureColorGlow(colorGlow);

        PickaxeController.PickaxeUpgraded += CheckTextureUpdate;
        PickaxeController.PickaxeSwitched += CheckTextureUpdate;
        CheckTextureUpdate();
    }

    void OnDestroy()
    {
        PickaxeController.PickaxeUpgraded -= CheckTextureUpdate;
        PickaxeController.PickaxeSwitched -= CheckTextureUpdate;
    }

    private void SetTextureColorGlow(Color color)
    {
        for (int i = 0; i < baseRenderers.Length; i++)
        {
            // Writing to sharedMaterial changes the material asset that every renderer using it
            // sees, not a per-object copy.
            baseRenderers[i].sharedMaterial.SetColor(textureColorName, colorGlow);
        }
    }

    private void SetTextureFloatStrength(float strengthValue)
    {
        for (int i = 0; i < baseRenderers.Length; i++)
        {
            baseRenderers[i].sharedMaterial.SetFloat(textureStrengthName, strengthValue);
        }
    }

    private void CheckTextureUpdate()
    {
        colorGlow = PickaxeController.GetGlowColor(PickaxeController.ActivePickaxe);
        SetTextureColorGlow(colorGlow);
        glowEnabled = PickaxeController.HasGlow(PickaxeController.ActivePickaxe);
    }

    void Update()
    {
        if (glowEnabled)
            SetTextureFloatStrength(ResourceManager.mainGUI.GlowAlphaLerp);
    }
}
