/*
 * Holds shared scene references as static fields that other code assigns, plus common art that
 * Awake loads from Resources. Awake must run before anything reads the pixel textures, button
 * styles, audioClips or gem dictionaries. GetBlockInventoryTexture and blockExplosionFromPool
 * instead load on their first call. Enum member names double as asset file names.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Shared scene references and common art. The scene start sets the references; Awake loads the
/// textures, colours, sounds and gem meshes every screen uses.
/// </summary>
public class ResourceManager : MonoBehaviour
{
    // Keys of ResourceManager.audioClips, gemMeshes and gemMatierals.
    public enum AudioLabel
    {
        /// <summary>
        /// Each name is also a clip's file name under Audio/SFX, so renaming a member changes which
        /// file Awake loads.
        /// </summary>
        BiomeUnlock,
        BoneAward,
        BoneSwitch,
        CheerfulPopup,
        ChestBigEnter,
        ChestItem,
        ChestItemPickaxe,
        ChestItemSpecial,
        ChestMenu,
        ChestRareItem,
        CritActivate,
        DailyReward,
        DetailPopup,
        EnchantBlockBreak,
        FlyBy,
        GenericError,
        IAPBuy,
        InsufficientFunds,
        PPSGearBuy,
        PickaxePowerReady,
        PreUpgradePick,
        RefreshCooldowns,
        RunicSFX,
        SwitchPick,
        TabClick,
        TabSmallClick,
        TorchFire,
        UpgradeAbility,
        UpgradePick
    }

    // Meshes (Cube, Ingot, IngotSquare, Pellets, Petals, Powder) and materials share one key set;
    // a gem with its own mesh uses the same key for both.
    public enum Gems
    {
        /// <summary>
        /// Names are file names under Model/Gems and Textures/Materials/Gems; Awake loads both for
        /// every member.
        /// </summary>
        Cube,
        Ingot,
        IngotSquare,
        Pellets,
        Petals,
        Powder,
        AlienOozeDrop,
        Aluminum,
        Coal,
        CoffeeBeans,
        Coral,
        Dandelion,
        Diamond,
        Emerald,
        GlowStone,
        Gold,
        Iron,
        Jade,
        Lapis,
        MoonRock,
        NetherBrick,
        NetherQuartz,
        Orchid,
        Pearl,
        Prismarine,
        Redstone,
        Ruby,
        Runic,
        SpookyCandy,
        Topaz
    }

    #region Scene references
    public static GameLogic gameLogic;
    public static mainGUI mainGUI;
    public static PopupViewController PopupViewController;
    public static AudioManager AudioManager;
    public static BlockLevelManager BlockLevelManager;
    public static FadeGUI FadeGUI;
    public static GUI_pointsHUD GUI_pointsHUD;
    public static GUI_imagePulse imagePulse;
    public static ParticleSystemManager ParticleSystemManager;
    public static MobController MobController;
    public static TutorialController TutorialController;
    public static BreadcrumbGUI breadcrumbGUI;
    public static AbilityGUIController AbilityGUIController;
    public static inventoryPop inventoryPop;
    public static camAnimation camAnimation;
    public static ActiveQuadManager ActiveQuadManager;
    public static GrayScaleScript GrayScaleScript;
    public static psBiomeChange psBiomeChange;
    public static psChest psChest;
    public static psGeneric Particle_stars;
    public static ParticleSystem particleSnowFall;
    public static Renderer[] rainEffects;
    public static GameObject Quad_ScreenBlock;
    public static PickaxeScript PickaxeScript;
    public static GameObject PickaxeInScene;
    public static GameObject OceanBiomeEffect;
    #endregion

    /// <summary>
    /// One generator serves the whole game; System.Random is not thread-safe, so use it from one
    /// thread.
    /// </summary>
    public static System.Random rand = new System.Random();

    #region Common art
    public static Texture2D black30Pixel, black60Pixel, black85Pixel, black95Pixel;
    public static Texture2D white65Pixel, white95Pixel;
    public static Texture2D buttonTexture, smallButtonTexture;
    public static GUIStyle whiteBorder80;
    public static Color powColor = new Color(1f, 0.55f, 0.1f);
    public static Color darkred = new Color(0.55f, 0f, 0f);

    public static Dictionary<AudioLabel, AudioClip> audioClips = new Dictionary<AudioLabel, AudioClip>();
    public static Dictionary<Gems, Mesh> gemMeshes = new Dictionary<Gems, Mesh>();
    public static Dictionary<Gems, Material> gemMatierals = new Dictionary<Gems, Material>();

    /// <summary>
    /// Filled on demand by GetBlockInventoryTexture and never cleared.
    /// </summary>
    private static Dictionary<BlockIndex, Texture2D> blockInventoryTextures = new Dictionary<BlockIndex, Texture2D>();
    private static AudioClip criticalHitClip;
    #endregion

    /// <summary>
    /// At most six explosions can play at once; a seventh request while all six are playing gets
    /// null.
    /// </summary>
    private const int BLOCK_EXPLOSION_POOL_SIZE = 6;
    private static List<GameObject> blockExplosionPool;

    void Awake()
    {
        black30Pixel = GUIUtil.colorPixel(new Color(0f, 0f, 0f, 0.30f));
        black60Pixel = GUIUtil.colorPixel(new Color(0f, 0f, 0f, 0.60f));
        black85Pixel = GUIUtil.colorPixel(new Color(0f, 0f, 0f, 0.85f));
        black95Pixel = GUIUtil.colorPixel(new Color(0f, 0f, 0f, 0.95f));
        white65Pixel = GUIUtil.colorPixel(new Color(1f, 1f, 1f, 0.65f));
        white95Pixel = GUIUtil.colorPixel(new Color(1f, 1f, 1f, 0.95f));

        buttonTexture = Resources.Load<Texture2D>("Textures/GUI/button");
        smallButtonTexture = Resources.Load<Texture2D>("Textures/GUI/small_button");

        whiteBorder80 = new GUIStyle();
        whiteBorder80.normal.background = Resources.Load<Texture2D>("Textures/GUI/whiteBorder80");

        // Every label has a clip, so AudioManager can index the dictionary directly.
        foreach (AudioLabel label in Enum.GetValues(typeof(AudioLabel)))
        {
            // A missing file still gets its key, holding a null clip.
            audioClips[label] = Resources.Load<AudioClip>("Audio/SFX/" + label);
        }
        // Loaded apart from AudioLabel and played only through PlayCriticalHit.
        criticalHitClip = Resources.Load<AudioClip>("Audio/SFX/CriticalHit");

        foreach (Gems gem in Enum.GetValues(typeof(Gems)))
        {
            // A key with no mesh file or no material file stores null in that dictionary.
            gemMeshes[gem] = Resources.Load<Mesh>("Model/Gems/" + gem);
            gemMatierals[gem] = Resources.Load<Material>("Textures/Materials/Gems/" + gem);
        }
    }

    /// <summary>
    /// The block's inventory icon, loaded once per block.
    /// </summary>
    public static Texture2D GetBlockInventoryTexture(BlockIndex block)
    {
        Texture2D tex;
        if (!blockInventoryTextures.TryGetValue(block, out tex))
        {
            // The path uses the lower-cased enum name, so a member GoldOre would load
            // Textures/Inventory/goldore.
            tex = Resources.Load<Texture2D>("Textures/Inventory/" + block.ToString().ToLower());
            // A null result is cached too, so a missing icon is not looked up again.
            blockInventoryTextures[block] = tex;
        }
        return tex;
    }

    public static void PlayCriticalHit()
    {
        // AudioManager must already be set by the scene.
        AudioManager.audioPlay(criticalHitClip);
    }

    /// <summary>
    /// A free block explosion from a small pool, or null when all of them are still playing. The
    /// effect hides itself again when its animation ends.
    /// </summary>
    public static GameObject blockExplosionFromPool()
    {
        // Built on the first call as six inactive objects, each with a BlockBreakEffect, and kept
        // in the static list from then on.
        if (blockExplosionPool == null)
        {
            blockExplosionPool = new List<GameObject>();
            for (int i = 0; i < BLOCK_EXPLOSION_POOL_SIZE; i++)
            {
                GameObject go = new GameObject("BlockExplosion");
                go.AddComponent<BlockBreakEffect>();
                go.SetActive(false);
                blockExplosionPool.Add(go);
            }
        }
        foreach (GameObject go in blockExplosionPool)
        {
            // An inactive object counts as free. A destroyed object compares equal to null in
            // Unity and is skipped but never replaced, so the pool can shrink.
            if (go != null && !go.activeSelf)
            {
                // Returning an object does not mark it as in use; until the caller activates it,
                // another call returns the same object.
                return go;
            }
        }
        return null;
    }
}
