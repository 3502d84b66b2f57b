using UnityEngine;
using System.Collections;

/// <summary>
/// The burst of block pieces when a block breaks. Pooled by ResourceManager: it hides itself when
/// the burst is over so the pool can hand it out again.
/// </summary>
public class BlockBreakEffect : MonoBehaviour
{
    private const float ANIMATION_TIME = 1.0f;

    public bool isEnchanted;

    /// <summary>
    /// The pieces take the broken block's drop mesh and material.
    /// </summary>
    public void changeMat(BlockIndex blockIndex)
    {
        var pieces = Block.BlockMeshAndMaterial(Block.CurrentBlockToRealBlock(blockIndex));
        ParticleSystemRenderer psRenderer = GetComponent<ParticleSystemRenderer>();
        psRenderer.mesh = pieces.mesh;
        psRenderer.material = pieces.material;
    }

    public void startAnimation()
    {
        GetComponent<ParticleSystem>().Play();
        StartCoroutine(endAnimation());
    }

    private IEnumerator endAnimation()
    {
        // Enchanted breaks linger a little longer for their glow.
        yield return new WaitForSeconds(isEnchanted ? ANIMATION_TIME * 1.5f : ANIMATION_TIME);
        isEnchanted = false;
        gameObject.SetActive(false);
    }
}
