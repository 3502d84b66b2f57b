/*
 * Plays a piano sting and fades the screen to grayscale whenever the block level manager raises
 * its BWEffect event. It holds the grayscale for BWDuration seconds, then fades it out and
 * disables the grayscale script. isEffectActive stops a new event from starting a second,
 * overlapping run until the first one finishes.
 */
using UnityEngine;
using System.Collections;

public class BWPickaxeEffect : MonoBehaviour {

	public AudioSource AudioSource;
	public AudioClip PianoDun;
	private bool isEffectActive;

	public float TimeOfGrayScaleFading = 2f;
	public float TimeOfGrayScaleFadingOut = 1f;
	public float BWDuration = 10f;
	void Start()
	{
		ResourceManager.BlockLevelManager.BWEffect += InitBWEffect;
	}

	private void InitBWEffect()
	{
		if (!isEffectActive)
		{
			isEffectActive = true;
			AudioSource.PlayOneShot(PianoDun);
			ResourceManager.GrayScaleScript.enabled = true;
			ResourceManager.GrayScaleScript.effectAmount = 1;
			StartCoroutine(BWEffect());
		}
	}

	IEnumerator BWEffect()
	{
		// Each fade lasts about its configured time, because t grows by deltaTime divided by that
		// time. With TimeOfGrayScaleFading = 2 at 60 fps, t grows by about 1/120 per frame and
		// reaches 1 after roughly 120 frames.
		for (float t = 0f; t < 1; t += Time.deltaTime/TimeOfGrayScaleFading)
		{
			ResourceManager.GrayScaleScript.rampOffset = Mathf.Lerp(1f,0f,t);
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(BWDuration);
		for (float t = 0f; t < 1; t += Time.deltaTime/TimeOfGrayScaleFadingOut)
		{
			ResourceManager.GrayScaleScript.effectAmount = Mathf.Lerp(1f,0f,t);
			yield return new WaitForEndOfFrame();
		}
		isEffectActive = false;
		ResourceManager.GrayScaleScript.enabled = false;
	}

	void OnDestroy()
	{
		if (Application.isPlaying)
		{
			ResourceManager.BlockLevelManager.BWEffect -= InitBWEffect;
			ResourceManager.GrayScaleScript.enabled = false;
		}
	}
}
