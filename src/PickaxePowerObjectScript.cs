/*
 * Configures PickaxePowerController when it starts: it clears progress, sets the base duration
 * from DurationInSeconds, sets the instant break setting, and reapplies the duration whenever the
 * controller raises its duration change event.
 */
using UnityEngine;

public class PickaxePowerObjectScript : MonoBehaviour
{
    [SerializeField]
    private int DurationInSeconds;
    [SerializeField]
    private bool instantBlockBreak = true;

    void Start()
    {
        PickaxePowerController.PickaxePowerDurationChangeEvent += UpdateBaseDuration;
        PickaxePowerController.ResetProgressionAndPower();
        UpdateBaseDuration();
        PickaxePowerController.SetInstantBlockBreakSetting(instantBlockBreak);
    }

    void OnDestroy()
    {
        PickaxePowerController.PickaxePowerDurationChangeEvent -= UpdateBaseDuration;
    }

    private void UpdateBaseDuration()
    {
        PickaxePowerController.SetBaseDuration(DurationInSeconds);
    }
}
