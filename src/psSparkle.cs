/*
 * Drives a gem sparkle made from the legacy particle components, switching it on and recolouring
 * it whenever GameData reports a block material change. Start subscribes to BlockMaterialUpdate
 * and fills colorIndex, which maps block types to colour gradients; RefreshParticleSystem then
 * emits with the mapped gradient and plays a discovery sound for mapped types, and hides the
 * effect for all others. An instance with ApplyToRunic set maps only Runic.
 */
using UnityEngine;
using System.Collections.Generic;

public class psSparkle : MonoBehaviour {
    private ParticleAnimator pAnimator;
    private ParticleEmitter pEmitter;
    private ParticleRenderer pRenderer;
    private Dictionary<BlockIndex, Color[]> colorIndex;
    private AudioClip discoverGem;

    [SerializeField]
    private bool ApplyToRunic;
    [SerializeField]
    private Color[] RunicColor = new Color[5];
    [SerializeField]
    private Color[] RubyColor = new Color[5];
    [SerializeField]
    private Color[] EmeralddColor = new Color[5];
    [SerializeField]
    private Color[] DiamondColor = new Color[5];
    [SerializeField]
    private Color[] GoldColor = new Color[5];
    [SerializeField]
    private Color[] TopazColor = new Color[5];
    [SerializeField]
    private Color[] JadeColor = new Color[5];
    [SerializeField]
    private Color[] PearlColor = new Color[5];

	// Use this for initialization
	void Start () {
        GameData.BlockMaterialUpdate += RefreshParticleSystem;

        pAnimator = GetComponent<ParticleAnimator>();
        pEmitter = GetComponent<ParticleEmitter>();
        pRenderer = GetComponent<ParticleRenderer>();

        colorIndex = new Dictionary<BlockIndex, Color[]>();
        colorIndex.Add(BlockIndex.Runic, RunicColor);

        if (!ApplyToRunic)
        {
            discoverGem = Resources.Load("Audio/Blocks/discover_gem") as AudioClip;
            colorIndex.Add(BlockIndex.Emerald, EmeralddColor);
            colorIndex.Add(BlockIndex.Ruby, RubyColor);
            colorIndex.Add(BlockIndex.Diamond, DiamondColor);
            colorIndex.Add(BlockIndex.Gold, GoldColor);
            // Topaz, Jade and Pearl share the GoldColor gradient in this map.
            colorIndex.Add(BlockIndex.Topaz, GoldColor);
            colorIndex.Add(BlockIndex.Jade, GoldColor);
            colorIndex.Add(BlockIndex.Pearl, GoldColor);
        }
	}

    void OnDestroy()
    {
        GameData.BlockMaterialUpdate -= RefreshParticleSystem;
    }

    private void RefreshParticleSystem()
    {
        if (colorIndex.ContainsKey(GameData.currentBiome.currentBlock.BlockType))
        {
            PlayBlockSoundEffect();
            pRenderer.enabled = true;
            pEmitter.emit = true;
            // Each colour array holds five entries, the number of colour steps the legacy
            // ParticleAnimator animates through.
            pAnimator.colorAnimation = colorIndex[GameData.currentBiome.currentBlock.BlockType];
        }
        else
        {   //Turn off Particle Emitter
            pEmitter.emit = false;
            pRenderer.enabled = false;
        }
    }

    private void PlayBlockSoundEffect()
    {
        // On an ApplyToRunic instance only Runic is mapped, so this branch always plays there and
        // discoverGem, never loaded on that instance, is not used.
        if (GameData.currentBiome.currentBlock.BlockType == BlockIndex.Runic && ApplyToRunic)
        {
            ResourceManager.AudioManager.audioPlay(Resources.Load("Audio/Blocks/discover_runic") as AudioClip, 1);
        }
        else
        {
            ResourceManager.AudioManager.audioPlay(discoverGem, 1);
        }
    }
}
