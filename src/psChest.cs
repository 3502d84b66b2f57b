/*
 * Drives a chest's child particle systems. It caches them, including inactive ones, in Start,
 * gives each renderer a block's mesh and material, sets emission by chest size, and starts or
 * stops them together. Calls made before Start runs find the arrays still null.
 */
using UnityEngine;

public class psChest : MonoBehaviour {

    ParticleSystem[] pSystems;
    ParticleSystemRenderer[] psRenders;

	// Use this for initialization
    void Start() {
        pSystems = this.GetComponentsInChildren<ParticleSystem>(true);
        psRenders = this.GetComponentsInChildren<ParticleSystemRenderer>(true);
    }

    public void setBlocks(BlockIndex[] blockIndexs) {
        for (int i = 0; i < psRenders.Length; i++) {
            // blockIndexs must hold at least one entry per renderer; entry i styles the i-th
            // renderer in GetComponentsInChildren order, and extra entries are ignored.
            var blockDef = Block.BlockMeshAndMaterial(blockIndexs[i]);
            psRenders[i].mesh = blockDef.mesh;
            psRenders[i].GetComponent<Renderer>().material = blockDef.material;
        }
    }

    public void adjustEmissionRate(Struts.ChestSize size) {
        // Big chests emit 15 per system, every other size 5.
        if (size == Struts.ChestSize.big) {
            emissionRate(15);
        } else {
            emissionRate(5);
        }
    }

    private void emissionRate(int rate) {
        foreach (ParticleSystem ps in pSystems) {
            ps.emissionRate = rate;
        }
    }

    public void play() {
        foreach (ParticleSystem ps in pSystems) {
            ps.Play();
        }
    }

    public void stop() {
        foreach (ParticleSystem ps in pSystems) {
            ps.Stop();
        }
    }
}
