/*
 * Darkens the scene while the pickaxe power is active. During that phase only, each touch or swing
 * pick plays a random slash sound and spawns a short-lived slash effect. The power controller's
 * Active and End states drive attaching and detaching the pick handlers, and destruction detaches
 * everything and resets the master light.
 */
using System;
using UnityEngine;

public class BonePickaxePower : MonoBehaviour
{
    [SerializeField]private AudioClip[] slashEffects;
    [SerializeField]private GameObject slashEffectPrefab;
    [SerializeField] private AudioClip wolfHowl;
    void Start()
    {
        PickaxePowerController.PickaxePowerEvent += CheckPowerEvent;
    }

    void OnDestroy()
    {
        // Removing C# event handlers that were never added does nothing, so this teardown is
        // correct whether or not the power was active.
        PickaxePowerController.PickaxePowerEvent -= CheckPowerEvent;
        GameData.TouchPickEvent -= SlashEffect;
        GameData.SwingPickEvent -= SlashEffect;
        MasterLightScript.masterLightScriptReference.ResetLightIntensity();
    }

    private void CheckPowerEvent(PickaxePowerController.PowerState pState)
    {
        if(pState == PickaxePowerController.PowerState.Active)
            InitEffect();
        else if (pState == PickaxePowerController.PowerState.End)
            EndEffect();
    }

    private void InitEffect()
    {
        ResourceManager.AudioManager.audioPlay(wolfHowl);
        MasterLightScript.masterLightScriptReference.FadeLightIntensity(1, 0, false);
        // Slash handlers stay attached only for the active phase; EndEffect (or OnDestroy)
        // detaches them.
        GameData.TouchPickEvent += SlashEffect;
        GameData.SwingPickEvent += SlashEffect;
    }

    private void EndEffect()
    {
        MasterLightScript.masterLightScriptReference.FadeLightIntensity(0,1, false);
        GameData.TouchPickEvent -= SlashEffect;
        GameData.SwingPickEvent -= SlashEffect;
    }

    private void SlashEffect(int pickGain, string pickGainStr, bool critical, double blockDamage)
    {
        // Random.Range with int bounds excludes the upper bound, so any index from 0 to Length - 1
        // can be chosen.
        ResourceManager.AudioManager.audioPlay(slashEffects[UnityEngine.Random.Range(0,slashEffects.Length)]);
        // The spawned slash object is destroyed one second after it appears, and the pick
        // arguments themselves are ignored.
        Destroy(Instantiate(slashEffectPrefab),1);
    }
}
