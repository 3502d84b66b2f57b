/*
 * Drives the enchant spell visual: it slides in, enchants the current block, then after a short
 * delay shakes the camera and loops a shield sound, and destroys itself on the next block change.
 */
using UnityEngine;
using System.Collections;

public class EnchantSpellInit : MonoBehaviour {

	public AudioSource AudioSource;
	public AudioClip LoopingEffectShield;

	
	void Start () {
		this.gameObject.transform.position = new Vector3(-5, -0.14f, -3.62f);
		LeanTween.move(this.gameObject, new Vector3(0, -1.2f, 0), 1.0f);

		StartCoroutine(StartDelay());
	}
	
	// Use this for initialization
	IEnumerator StartDelay () 
	{
		ResourceManager.BlockLevelManager.BlockChange += DestroyOnBlockBreak;
		ResourceManager.BlockLevelManager.EnchantBlock();
		yield return new WaitForSeconds(1.6f);
		ResourceManager.camAnimation.TNTQuake(0.1f, 0.05f);
		yield return new WaitForSeconds(0.2f);
		AudioSource.loop = true;
		AudioSource.clip = LoopingEffectShield;
		AudioSource.Play();
	}

	void DestroyOnBlockBreak() {

		// Unsubscribes before destroying so the manager's event keeps no handler pointing at a
		// destroyed object.
		ResourceManager.BlockLevelManager.BlockChange -= DestroyOnBlockBreak;
		UnityEngine.Object.Destroy(this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
