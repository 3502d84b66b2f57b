/*
 * Runs a sweeping visual effect while the pickaxe power is active. On the Active power event, a
 * coroutine waits delayEffect seconds, plays a sound, stretches the object on x, tweens that
 * stretch to zero over 15 seconds and shakes the camera; it then sets shouldCycleEffect so that
 * Update bounces the local x position between minX and maxX. Any other power state stops the
 * effect and puts the object back at the position captured in Start.
 */
using System.Collections;
using EZCameraShake;
using UnityEngine;

public class RainbowPickaxePowerScript : MonoBehaviour
{
	[SerializeField]
	private float endXScale;

	[SerializeField]
	private float maxX = 1.74f;

	[SerializeField]
	private float minX = -2f;

	[SerializeField]
	private float rate = 5f;

	[SerializeField]
	private float delayEffect;

	[SerializeField]
	private AudioClip activePowerAudio;

	[SerializeField]
	private float startXScale = 13f;

	private int sign = 1;

	private bool shouldCycleEffect;

	/// <summary>
	/// Working position that Update moves; it is not reset when the effect stops, so a later
	/// activation resumes from the last x rather than from the rest position.
	/// </summary>
	private Vector3 postitionEffect;

	/// <summary>
	/// Rest position, restored when any non-Active power state arrives.
	/// </summary>
	private Vector3 baseEffect;

	private void Start()
	{
		postitionEffect = base.gameObject.transform.localPosition;
		baseEffect = postitionEffect;
		PickaxePowerController.PickaxePowerEvent += CheckPowerState;
	}

	private void OnDestroy()
	{
		PickaxePowerController.PickaxePowerEvent -= CheckPowerState;
	}

	private void CheckPowerState(PickaxePowerController.PowerState powerState)
	{
		if (powerState == PickaxePowerController.PowerState.Active)
		{
			StartCoroutine(startEffect());
			return;
		}
		// A delayed start still waiting is dropped, so it cannot restart the effect after this.
		StopAllCoroutines();
		shouldCycleEffect = false;
		base.transform.localPosition = baseEffect;
	}

	private IEnumerator startEffect()
	{
		yield return new WaitForSeconds(delayEffect);
		ResourceManager.AudioManager.audioPlay(activePowerAudio, 1);
		base.gameObject.transform.localScale = new Vector3(startXScale, 1f, 1f);
		shouldCycleEffect = true;
		LeanTween.scaleX(base.gameObject, 0f, 15f);
		CameraShaker.Instance.ShakeOnce(1f, 10f, 15f, 5f, new Vector3(0.4f, 0.15f, 0f), new Vector3(0f, 0f, 0f));
	}

	private void Update()
	{
		if (shouldCycleEffect)
		{
			// The direction flips only after x has passed a bound, so it can overshoot slightly;
			// with rate 5 at 60 fps, each frame moves about 0.083 units.
			if (postitionEffect.x < minX)
			{
				sign = 1;
			}
			else if (postitionEffect.x > maxX)
			{
				sign = -1;
			}
			postitionEffect.x += Time.deltaTime * sign * rate;
			base.transform.localPosition = postitionEffect;
		}
	}
}
