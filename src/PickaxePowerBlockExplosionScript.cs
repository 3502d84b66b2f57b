/*
 * Waits a set delay after the controller enters the configured power state, then hits the block
 * level BlocksToExplode times.
 */
using UnityEngine;
using System.Collections;

public class PickaxePowerBlockExplosionScript : MonoBehaviour
{
    [SerializeField]
    private int BlocksToExplode;
    [SerializeField]
    private float secondsToWaitBeforeExplosion;
    [SerializeField]
    private PickaxePowerController.PowerState PowerState;

    void Start()
    {
        PickaxePowerController.PickaxePowerEvent += CheckPickaxePowerState;
    }

    void OnDestroy()
    {
        PickaxePowerController.PickaxePowerEvent -= CheckPickaxePowerState;
    }

    private void CheckPickaxePowerState(PickaxePowerController.PowerState powerState)
    {
        if (powerState == PowerState)
        {
            // Each matching event starts another run, and earlier runs are not stopped.
            StartCoroutine(delayBlockExplosion());
        }
    }

    private IEnumerator delayBlockExplosion()
    {
        yield return new WaitForSeconds(secondsToWaitBeforeExplosion);

        int blocksExploded = 0;
        while (blocksExploded < BlocksToExplode)
        {
            ResourceManager.BlockLevelManager.blockLevelHit(-1, false);

            // One hit every 1/40 s, so 20 blocks take about 0.5 s after the delay.
            yield return new WaitForSeconds((1f / 40f));

            blocksExploded++;
        }
    }
}
