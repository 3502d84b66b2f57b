/*
 * When the power turns Active, plays a rumble with a camera shake while the pickaxe flashes
 * between a red material and its own. It then fires a larger shake, the creep explosion particles,
 * an explosion sound and a rapid burst of block hits. The flashing runs on this component, while
 * the block hits run on the game logic object.
 */
using UnityEngine;
using System.Collections;

public class CreepPickaxeScript : MonoBehaviour
{
    [SerializeField] private Material redCreepPickaxeMaterial;
    [SerializeField] private Renderer baseRenderer;
    [SerializeField] private AudioClip creepRumble;
    [SerializeField] private AudioClip creepExplosion;
    private Material originalCreepPickaxeMaterial;
    void Start()
    {
        // The original shared material is captured once here, so the flashing can always restore
        // it.
        originalCreepPickaxeMaterial = baseRenderer.sharedMaterial;
        PickaxePowerController.PickaxePowerEvent += CheckPowerState;
    }

    void OnDestroy()
    {
        PickaxePowerController.PickaxePowerEvent -= CheckPowerState;
    }

    void CheckPowerState(PickaxePowerController.PowerState powerState)
    {
        if(powerState == PickaxePowerController.PowerState.Active)
            StartCoroutine(CreepPickaxeExplosion(4));
    }

    IEnumerator CreepPickaxeExplosion(int iterations)
    {
        // This changes the shared red material asset itself, so it affects every renderer that
        // uses that material.
        redCreepPickaxeMaterial.SetFloat("_MKGlowTexStrength", 0);
        EZCameraShake.CameraShaker.Instance.ShakeOnce(1, 5f, 4, 0.5f,new Vector3(0.4f,0.15f,0),new Vector3(0,0,0));
        ResourceManager.AudioManager.audioPlay(creepRumble);
        // With iterations = 4 the flashing takes 4 × (0.25 + 0.25) = 2 seconds before the
        // explosion.
        for (int i = 0; i < iterations; i++)
        {
            UpdateRedCreepTexture(true);
            yield return new WaitForSeconds(0.25f);
            UpdateRedCreepTexture(false);
            yield return new WaitForSeconds(0.25f);
        }
        UpdateRedCreepTexture(false);
        EZCameraShake.CameraShaker.Instance.ShakeOnce(3, 16.29f, 1, 1, new Vector3(0.37f,0.15f,0), new Vector3(0,0,0));
        ResourceManager.ParticleSystemManager.OnCreepExplosion();
        // Unity stops a coroutine when its component's object is disabled or destroyed, so
        // starting this on gameLogic keeps the hits running even if this pickaxe goes away
        // mid-sequence.
        ResourceManager.gameLogic.StartCoroutine(blockExplode());
        ResourceManager.AudioManager.audioPlay(creepExplosion);
    }

    IEnumerator blockExplode()
    {
        // Makes 25 hits 0.025 s apart, which spreads the explosion damage over roughly 0.6
        // seconds.
        for (int i = 0; i < 25; i++)
        {
            ResourceManager.BlockLevelManager.blockLevelHit();
            yield return new WaitForSeconds(0.025f);
        }
    }

    void UpdateRedCreepTexture(bool enabled)
    {
        if (enabled)
        {
            baseRenderer.sharedMaterial = redCreepPickaxeMaterial;
        }
        else
        {
            baseRenderer.sharedMaterial = originalCreepPickaxeMaterial;
        }
    }
}
