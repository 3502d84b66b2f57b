/*
 * Controls the trident pickaxe's power and upgrade visuals. While the power is Active, it makes
 * sure the shared ocean biome effect exists and lowers the pickaxe gravity to 2.45; any other
 * state restores the gravity constant. Gravity is reapplied after every power event. Its particle
 * systems emit at 50 only when the trident is the active pickaxe and its level is a multiple of 9;
 * otherwise they emit at 0.
 */
using UnityEngine;

public class TridentPickaxeEffect : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem[] tridentPickaxeParticleSystems;

	private GameObject oceanEffect;

	private void Start()
	{
		PickaxeController.PickaxeUpgraded += CheckForParticleSystem;
		PickaxePowerController.PickaxePowerEvent += CheckPowerState;
		CheckForParticleSystem();
	}

	private void OnDestroy()
	{
		PickaxeController.PickaxeUpgraded -= CheckForParticleSystem;
		PickaxePowerController.PickaxePowerEvent -= CheckPowerState;
	}

	private void CheckPowerState(PickaxePowerController.PowerState powerState)
	{
		if (powerState == PickaxePowerController.PowerState.Active)
		{
			if (ResourceManager.OceanBiomeEffect == null)
			{
				// The effect is loaded only once and stored on ResourceManager, so several
				// activations share one instance.
				ResourceManager.OceanBiomeEffect = Object.Instantiate(Resources.Load("Prefabs/Biomes/OceanBiomeEffect") as GameObject);
			}
			GameData.CurrentPickaxeGravity = 2.45f;
		}
		else
		{
			GameData.CurrentPickaxeGravity = GameData.GRAVITY_CONSTANT;
		}
		GameData.UpdateGravity();
	}

	private void CheckForParticleSystem()
	{
		// Examples: levels 9 and 18 pass this check, level 10 does not, and level 0 also passes
		// because 0 % 9 is 0.
		if (PickaxeController.ActivePickaxe == Pickaxe.Trident && PickaxeController.GetLevel(Pickaxe.Trident) % 9 == 0)
		{
			for (int i = 0; i < tridentPickaxeParticleSystems.Length; i++)
			{
				tridentPickaxeParticleSystems[i].emissionRate = 50f;
			}
		}
		else
		{
			for (int j = 0; j < tridentPickaxeParticleSystems.Length; j++)
			{
				tridentPickaxeParticleSystems[j].emissionRate = 0f;
			}
		}
	}
}
