/*
 * Scrolls the rainbow head material's main texture sideways, with a speed picked from the latest
 * pickaxe power state; Update does nothing while the speed is zero.
 */
using UnityEngine;

public class RainbowPickaxeScript : MonoBehaviour
{
	[SerializeField]
	private Material rainbowPickaxeHead;

	[SerializeField]
	private float rateOfOffsetChange;

	private float offsetTracker;

	private void Start()
	{
		PickaxePowerController.PickaxePowerEvent += CheckPowerEvent;
	}

	private void OnDestroy()
	{
		PickaxePowerController.PickaxePowerEvent -= CheckPowerEvent;
	}

	/// <summary>
	/// Any state not listed also snaps the texture offset back to zero, so the head stops in its
	/// unshifted look.
	/// </summary>
	private void CheckPowerEvent(PickaxePowerController.PowerState powerState)
	{
		switch (powerState)
		{
		case PickaxePowerController.PowerState.LevelOne:
			rateOfOffsetChange = 0.5f;
			break;
		case PickaxePowerController.PowerState.LevelTwo:
			rateOfOffsetChange = 1.5f;
			break;
		case PickaxePowerController.PowerState.Active:
			rateOfOffsetChange = 3f;
			break;
		case PickaxePowerController.PowerState.End:
			rateOfOffsetChange = 1.5f;
			break;
		default:
			rateOfOffsetChange = 0f;
			rainbowPickaxeHead.SetTextureOffset("_MainTex", new Vector2(0f, 0f));
			break;
		}
	}

	private void Update()
	{
		if (rateOfOffsetChange != 0f)
		{
			offsetTracker -= Time.deltaTime * rateOfOffsetChange;
			// This adds 10 whenever the tracker drops below 10, so after the first frames it stays
			// between 10 and 20: starting at 0 with a step of 0.03, it goes to -0.03, then 9.97,
			// then 19.94, and then falls slowly back toward 10.
			if (offsetTracker < 10f)
			{
				offsetTracker += 10f;
			}
			rainbowPickaxeHead.SetTextureOffset("_MainTex", new Vector2(offsetTracker, 0f));
		}
	}
}
