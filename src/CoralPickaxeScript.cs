/*
 * When the power turns Active, plays a summon sound, waits one second, then shows StarfishToSpawn
 * starfish flyby mobs one at a time, DelayBetweenStarfishInSeconds apart, each with its fail sound
 * turned off.
 */
using UnityEngine;
using System.Collections;

public class CoralPickaxeScript : MonoBehaviour
{
    [SerializeField] private int StarfishToSpawn;
    [SerializeField] private float DelayBetweenStarfishInSeconds;
    [SerializeField] private AudioClip starfishSummon;
    /// <summary>
    /// Built once in Start and reused for every wait, so changing DelayBetweenStarfishInSeconds
    /// after Start has no effect.
    /// </summary>
    private WaitForSeconds starfishMidSummonDelay;
    void Start()
    {
        starfishMidSummonDelay = new WaitForSeconds(DelayBetweenStarfishInSeconds);
        PickaxePowerController.PickaxePowerEvent += CheckPowerEvent;
    }

    void OnDestroy()
    {
        PickaxePowerController.PickaxePowerEvent -= CheckPowerEvent;
    }

    void CheckPowerEvent(PickaxePowerController.PowerState pState)
    {
        if(pState == PickaxePowerController.PowerState.Active)
            StartCoroutine(spawnStarfish());
    }

    IEnumerator spawnStarfish()
    {
        ResourceManager.AudioManager.audioPlay(starfishSummon);
        yield return new WaitForSeconds(1f);
        // With StarfishToSpawn = 3 and a 0.5 s delay, mobs appear about 1.0, 1.5 and 2.0 s after
        // activation; a count of zero or less spawns none.
        for (int i = 0; i < StarfishToSpawn; i++)
        {
            FlybyMob mob = new FlybyMob(FlybyMob.FlybyType.Starfish);
            mob.playFailSound = false;
            ResourceManager.MobController.ShowMob(mob);
            yield return starfishMidSummonDelay;
        }
    }

}
