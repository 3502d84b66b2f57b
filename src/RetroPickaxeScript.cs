/*
 * Keeps the retro bitcrusher audio effect on while this object exists, and plays music shortly
 * after the power becomes Active and a closing clip when it reaches End.
 */
using System.Collections;
using static ResourceManager;
using UnityEngine;

public class RetroPickaxeScript : MonoBehaviour
{
	[SerializeField]
	private AudioClip startMusic;

	[SerializeField]
	private AudioClip endEffectClip;

	private void Start()
	{
		PickaxePowerController.PickaxePowerEvent += CheckPowerEvent;
		// This is switched off again in OnDestroy, so it is tied to the object's lifetime.
		Bitcrusher.RetroEffect(active: true);
	}

	private void OnDestroy()
	{
		PickaxePowerController.PickaxePowerEvent -= CheckPowerEvent;
		Bitcrusher.RetroEffect(active: false);
	}

	private void CheckPowerEvent(PickaxePowerController.PowerState pState)
	{
		if (pState == PickaxePowerController.PowerState.Active)
		{
			StartCoroutine(startEffect());
		}
		else if (pState == PickaxePowerController.PowerState.End)
		{
			ResourceManager.AudioManager.audioPlay(endEffectClip, 1);
		}
	}

	private IEnumerator startEffect()
	{
		// The music plays half a second after activation.
		yield return new WaitForSeconds(0.5f);
		ResourceManager.AudioManager.audioPlay(startMusic, 1);
	}
}
