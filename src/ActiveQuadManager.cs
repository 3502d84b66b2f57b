using UnityEngine;

/// <summary>
/// The quad that shows the block being mined; it takes the material of the biome's current block.
/// </summary>
public class ActiveQuadManager : MonoBehaviour
{
    private Renderer quadRenderer;

    void Awake()
    {
        quadRenderer = GetComponent<Renderer>();
    }

    public void changeMat(Biome b)
    {
        if (quadRenderer == null) quadRenderer = GetComponent<Renderer>();
        quadRenderer.material = b.getCurrentBlockMaterial();
    }
}
