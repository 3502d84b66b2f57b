/*
 * Paints splatters in the scene as the pickaxe is swung and during the pickaxe power mode. Every
 * swing plays a splat sound and spawns a colored splat at a fixed point, with the color picked
 * from the paintbrush level. The same color lookup recolors the paint particles at start and on
 * each upgrade. When the power turns Active, touch and swing picks also spawn splats where the
 * mouse ray hits, and after a short delay five splats burst at the origin; when it Ends those
 * handlers are removed. The splatter manager is instantiated in Start and destroyed with this
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SplatterSystem;
using BayatGames.Initials4Unity;
using System;

public class PaintbrushScript : MonoBehaviour
{
    [SerializeField]
    private GameObject splatterMeshSystem;

    [SerializeField]
    private AudioClip[] splatEffects;

    [SerializeField]
    private AudioClip introSplatClip;

    [SerializeField]
    private Color[] colorLevels;

    [SerializeField]
    private ParticleSystem[] paintParticleSystem;

    [SerializeField]
    private SplatterSystem.SplatterSettings swingSplatSettings;

    [SerializeField]
    private AudioClip[] magicPaintHits;

    private RaycastHit hit;
    private MeshSplatterManager splatManager;
    private GameObject splatManagerReference;

    private Vector3 aimPoint = new Vector3();

    /// <summary>
    /// Fixed world point where swing splats land, independent of where the player touched.
    /// </summary>
    private Vector3 swingEndPositionLocationSplat = new Vector3(-1.01f, -1.82f, -0.01f);

    // Start is called before the first frame update
    void Start()
    {
        PickaxePowerController.PickaxePowerEvent += CheckPowerState;
        PickaxeController.PickaxeUpgraded += UpdatePaintParticleColors;
        GameData.SwingPickEvent += BurstPaint;

        splatManagerReference = Instantiate(splatterMeshSystem);
        splatManager = splatManagerReference.GetComponent<MeshSplatterManager>();
        UpdatePaintParticleColors();
    }

    private void OnDestroy()
    {
        PickaxePowerController.PickaxePowerEvent -= CheckPowerState;
        PickaxeController.PickaxeUpgraded -= UpdatePaintParticleColors;
        GameData.SwingPickEvent -= BurstPaint;
        // Removing handlers that were never added is a no-op for C# events, so this runs the same
        // whether or not the power was active.
        GameData.TouchPickEvent -= SpawnSplatEffect;
        GameData.SwingPickEvent -= SpawnSplatEffect;
        Destroy(splatManagerReference);
    }

    private void BurstPaint(int arg1, string arg2, bool arg3, double arg4)
    {
        ResourceManager.AudioManager.audioPlay(splatEffects[UnityEngine.Random.Range(0, splatEffects.Length)], 1);
        splatManager.Spawn(swingSplatSettings, swingEndPositionLocationSplat, null, GetColorForCurrentLevel());
    }

    private void CheckPowerState(PickaxePowerController.PowerState pState)
    {
        if (pState == PickaxePowerController.PowerState.Active)
        {
            StartCoroutine(InitEffect());
        }
        else if (pState == PickaxePowerController.PowerState.End)
        {
            StartCoroutine(EndEffect());
        }
    }

    private void SpawnSplatEffect(int arg1, string arg2, bool arg3, double arg4)
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // aimPoint keeps its previous value when the ray hits nothing within 100 units, so a miss
        // reuses the last hit point, or the zero vector before any hit.
        if (Physics.Raycast(ray, out hit, 100))
        {
            aimPoint = hit.point;
        }
        splatManager.Spawn(aimPoint);
        ResourceManager.AudioManager.audioPlay(magicPaintHits[UnityEngine.Random.Range(0, magicPaintHits.Length)], 1);
        ResourceManager.AudioManager.audioPlay(splatEffects[UnityEngine.Random.Range(0, splatEffects.Length)], 1);
    }

    private IEnumerator InitEffect()
    {
        // Handlers are attached immediately, so picks during the 1.5 second wait already splat.
        GameData.TouchPickEvent += SpawnSplatEffect;
        GameData.SwingPickEvent += SpawnSplatEffect;

        yield return new WaitForSeconds(1.5f);      // Wait until the hammer is centered

        ResourceManager.AudioManager.audioPlay(introSplatClip, 1);
        Vector3 initialPosition = new Vector3(0,0,0);
        splatManager.Spawn(initialPosition);
        splatManager.Spawn(initialPosition);
        splatManager.Spawn(initialPosition);
        splatManager.Spawn(initialPosition);
        splatManager.Spawn(initialPosition);
    }

    private IEnumerator EndEffect()
    {
        GameData.TouchPickEvent -= SpawnSplatEffect;
        GameData.SwingPickEvent -= SpawnSplatEffect;

        yield return new WaitForSeconds(1f);
    }

    /// <remarks> 
    /// This method returns a color for the current paintbrush! 
    /// </remarks>
    private Color GetColorForCurrentLevel()
    {
        int currentLevel = PickaxeController.GetWrapAroundLevelForGlow(PickaxeController.GetLevel(Pickaxe.PaintBrush));
        Color returnColor;
        returnColor = new Color();

        // Worked example: with nine colors, level 3 returns colorLevels[2] and level 9 a random
        // entry; with eight colors, level 9 fails this check and the default Color, all components
        // zero, is returned.
        if (colorLevels.Length >= currentLevel)
        {
            if (currentLevel == 9)
            {
                return colorLevels[UnityEngine.Random.Range(0, colorLevels.Length)];
            }

            returnColor = colorLevels[currentLevel - 1];
        }

        return returnColor; 
    }

    private void UpdatePaintParticleColors()
    {
        for (int i = 0; i < paintParticleSystem.Length; i++)
        {
            // Each system calls the lookup separately, so at level 9 each one may get a different
            // random color.
            paintParticleSystem[i].startColor = GetColorForCurrentLevel();
        }
    }
}
