/*
 * Runs the firework power. At the start-to-active transition it spawns one firework model per
 * configured X position. On Active it dims the light, adds a firework camera and fires a sound and
 * effect on each pick. On End it schedules the camera's removal, restores the light and stops
 * listening to picks. hasChildrenFireworkSpawned keeps the models from being spawned twice before
 * the next End.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class FireworkEffectScript : MonoBehaviour
{
    [SerializeField]private GameObject FireworkEffect;
    [SerializeField]private GameObject FireworkModel;
    [SerializeField]private AudioClip FireRocketClip;
    [SerializeField]private AudioClip AmbianceCLip;
    [SerializeField] private AudioClip[] FireworkExplosionClips;
    [SerializeField]private AudioClip[] FireworkShootUpClips;
    [SerializeField] private float[] FireworkModelXPositions;
    [SerializeField] private GameObject FireworkCamera;
    /// <summary>
    /// Starts at DateTime's default value, so the very first pick always passes the 100 ms
    /// throttle.
    /// </summary>
    private DateTime lastHitTime;
    private bool hasChildrenFireworkSpawned;
    private GameObject fireworkCameraReference;
    void Start()
    {
        PickaxePowerController.PickaxePowerEvent += CheckPowerEvent;
        PickaxePowerController.PickaxePowerTransitionEvent += CheckPowerTransitionEvent;
    }

    void OnDestroy()
    {
        PickaxePowerController.PickaxePowerEvent -= CheckPowerEvent;
        PickaxePowerController.PickaxePowerTransitionEvent -= CheckPowerTransitionEvent;
        GameData.TouchPickEvent -= CheckPickEvent;
        GameData.SwingPickEvent -= CheckPickEvent;
        
        // Fading from 1 to 1 leaves the master light at full intensity once this object is gone.
        MasterLightScript.masterLightScriptReference.FadeLightIntensity(1,1, false);
    }

    private void CheckPowerEvent(PickaxePowerController.PowerState pState)
    {
        if (pState == PickaxePowerController.PowerState.Active)
            InitFireworkEffect();
        else if (pState == PickaxePowerController.PowerState.End)
            resetFireworkState();
    }

    private void CheckPowerTransitionEvent(PickaxePowerController.PowerStateTransition tState)
    {
        if (tState == PickaxePowerController.PowerStateTransition.StartToActive)
        {
            if(!hasChildrenFireworkSpawned)
                for (int i = 0; i < FireworkModelXPositions.Length; i++)
                {
                    GameObject newFirework = Instantiate(FireworkModel);
                    // Each model positions itself here, and from then on it handles its own launch
                    // and destruction through power events.
                    newFirework.GetComponent<FireworkObjectScript>().SetXPosition(FireworkModelXPositions[i]);
                }
            hasChildrenFireworkSpawned = true;
        } 
    }

    private void InitFireworkEffect()
    {
        MasterLightScript.masterLightScriptReference.FadeLightIntensity(1,0,false);
        fireworkCameraReference = Instantiate(FireworkCamera);
        GameData.TouchPickEvent += CheckPickEvent;
        GameData.SwingPickEvent += CheckPickEvent;
    }
    private void CheckPickEvent(int pickGain, string pickGainStr, bool critical, double blockDamage)
    {
        // Limits output to at most one firework per 100 ms of wall-clock time: picks at 0, 50 and
        // 120 ms produce fireworks at 0 and 120 ms only.
        if (DateTime.Now.Subtract(lastHitTime).TotalMilliseconds > 100)
        {
            lastHitTime = DateTime.Now;
            ResourceManager.AudioManager.audioPlay(FireworkShootUpClips[Random.Range(0, FireworkShootUpClips.Length)], 0f);
            ResourceManager.AudioManager.audioPlay(FireworkExplosionClips[Random.Range(0,FireworkExplosionClips.Length)], 0.75f);
            // Each effect instance is destroyed five seconds after it is spawned.
            Destroy(Instantiate(FireworkEffect), 5f);
        }
    }

    private void resetFireworkState()
    {
        // The firework camera is kept for five more seconds before it is destroyed.
        Destroy(fireworkCameraReference,5f);
        MasterLightScript.masterLightScriptReference.FadeLightIntensity(0, 1, false);
        GameData.TouchPickEvent -= CheckPickEvent;
        GameData.SwingPickEvent -= CheckPickEvent;
        // Clearing the flag lets the next start-to-active transition spawn a fresh set of models.
        hasChildrenFireworkSpawned = false;
    }
}
