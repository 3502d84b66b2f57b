/*
 * Shakes the camera during the Active power state. Entering Active starts the shake after
 * delayStartSeconds, and any other state stops it.
 */
using UnityEngine;
using System.Collections;

public class PickaxePowerFireCamera : MonoBehaviour
{
    [SerializeField]
    private float delayStartSeconds;

    void Start()
    {
        PickaxePowerController.PickaxePowerEvent += CheckPowerEvent;
    }

    void OnDestroy()
    {
        // Turns the shake off so it cannot outlive this object.
        ResourceManager.camAnimation.pickaxePowerFireShake(false);
        PickaxePowerController.PickaxePowerEvent -= CheckPowerEvent;
    }

    private void CheckPowerEvent(PickaxePowerController.PowerState powerState)
    {
        if (powerState == PickaxePowerController.PowerState.Active)
        {
            StartCoroutine(delayPowerEvent());
        }
        else
        {
            // A delayed start still waiting must not switch the shake on after this.
            StopAllCoroutines();
            ResourceManager.camAnimation.pickaxePowerFireShake(false);
        }
    }

    private IEnumerator delayPowerEvent()
    {
        yield return new WaitForSeconds(delayStartSeconds);
        ResourceManager.camAnimation.pickaxePowerFireShake(true);
    }
}
