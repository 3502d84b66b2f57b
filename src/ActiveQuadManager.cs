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
        if (b.getCurrentBlockHealth() <= 0) b.getNextLevel();   // a broken block gives way to the next one
        quadRenderer.material = b.getCurrentBlockMaterial();
        GameData.SignalBlockMaterialUpdate();
    }
}
