/*
 * Controls the torch pickaxe's flame, smoke and power particles. Start records the emission rates
 * set on each particle system, then zeroes them all; a coroutine restores the flame and smoke
 * rates one second later, but only outside the Ocean and Moon biomes. Biome changes put the flame
 * out with a sound or light it again. The Active power state turns on bubbles in Ocean and fire
 * elsewhere, and any other state turns both off. The flame uses the blue material when the torch
 * is the active pickaxe at level 7 or higher.
 */
using System.Collections;
using static ResourceManager;
using UnityEngine;

public class TorchPickaxeScript : MonoBehaviour
{
	[SerializeField]
	private AudioSource AudioSource;

	[SerializeField]
	private AudioClip FireOut;

	[SerializeField]
	private ParticleSystem TorchFire;

	[SerializeField]
	private ParticleSystem TorchFireSmoke;

	[SerializeField]
	private Material regularFire;

	[SerializeField]
	private Material blueFire;

	[SerializeField]
	private ParticleSystem onFireBubbles;

	[SerializeField]
	private ParticleSystem onFireRegular;

	[SerializeField]
	private AudioClip onFireClip;

	[SerializeField]
	private AudioClip onBubblesClip;

	private float flameEmitRate;

	private float smokeEmitRate;

	private float bubbleEmitRate;

	private float fireEmitRate;

	private ParticleSystem.EmissionModule tempModule;

	private void Start()
	{
		// These rates must be read before ResetTorchEmission runs; reversing the order would store
		// zeros and the torch could never relight.
		flameEmitRate = TorchFire.emission.rate.constantMax;
		smokeEmitRate = TorchFireSmoke.emissionRate;
		bubbleEmitRate = onFireBubbles.emissionRate;
		fireEmitRate = onFireRegular.emissionRate;
		if (GameData.currentBiome.biomeLocation != Struts.Biomes.Ocean && GameData.currentBiome.biomeLocation != Struts.Biomes.Moon)
		{
			ResourceManager.AudioManager.Play(AudioLabel.TorchFire, 1f);
			StartCoroutine(DelayLightTorch());
		}
		// This runs after the coroutine starts, but the coroutine only restores the rates after
		// its one-second wait, so the torch stays dark until then.
		ResetTorchEmission();
		GameData.BiomeChange += OnBiomeChange;
		PickaxeController.PickaxeUpgraded += CheckPickaxeLevel;
		PickaxePowerController.PickaxePowerEvent += CheckPowerState;
		// Applies the correct material right away, without waiting for an upgrade event.
		CheckPickaxeLevel();
	}

	private void CheckPowerState(PickaxePowerController.PowerState powerState)
	{
		if (powerState == PickaxePowerController.PowerState.Active)
		{
			if (GameData.currentBiome.biomeLocation == Struts.Biomes.Ocean)
			{
				ResourceManager.AudioManager.audioPlay(onBubblesClip, 1);
				onFireBubbles.emissionRate = bubbleEmitRate;
			}
			else
			{
				ResourceManager.AudioManager.audioPlay(onFireClip, 1);
				onFireRegular.emissionRate = fireEmitRate;
			}
		}
		else
		{
			onFireRegular.emissionRate = 0f;
			onFireBubbles.emissionRate = 0f;
		}
	}

	private void CheckPickaxeLevel()
	{
		if (PickaxeController.ActivePickaxe == Pickaxe.Torch && PickaxeController.GetLevel(Pickaxe.Torch) >= 7)
		{
			TorchFire.GetComponent<Renderer>().material = blueFire;
		}
		else
		{
			TorchFire.GetComponent<Renderer>().material = regularFire;
		}
	}

	private void OnBiomeChange()
	{
		if (GameData.currentBiome.biomeLocation == Struts.Biomes.Ocean || GameData.currentBiome.biomeLocation == Struts.Biomes.Moon)
		{
			// The out sound plays only if the flame was lit, and the reset also turns off any
			// running power particles.
			if (TorchFire.emissionRate > 0f)
			{
				AudioSource.PlayOneShot(FireOut);
				ResetTorchEmission();
			}
		}
		else if (TorchFire.emissionRate == 0f)
		{
			StartCoroutine(DelayLightTorch());
		}
	}

	private void OnDestroy()
	{
		GameData.BiomeChange -= OnBiomeChange;
		PickaxeController.PickaxeUpgraded -= CheckPickaxeLevel;
		PickaxePowerController.PickaxePowerEvent -= CheckPowerState;
	}

	private void ResetTorchEmission()
	{
		TorchFire.emissionRate = 0f;
		TorchFireSmoke.emissionRate = 0f;
		onFireBubbles.emissionRate = 0f;
		onFireRegular.emissionRate = 0f;
	}

	private IEnumerator DelayLightTorch()
	{
		ResourceManager.AudioManager.Play(AudioLabel.TorchFire, 1f);
		yield return new WaitForSeconds(1f);
		TorchFire.emissionRate = flameEmitRate;
		TorchFireSmoke.emissionRate = smokeEmitRate;
	}
}
