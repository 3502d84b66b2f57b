/*
 * Runs the potion prop once its intro animation finishes. It plays the drink sound, refreshes
 * damage stats and raises OnPotionActive. A second later it swaps the full bottle for the empty
 * one, and the object is destroyed five seconds after that.
 */
using UnityEngine;
using System.Collections;

public class Potion : MonoBehaviour {
	public AudioClip InitialDrinkSound;

	private Transform EmptyBottle;
	private Transform FullBottle;

	// Use this for initialization
	void Start () {
		foreach(Transform child in this.transform)
		{
			if(child.name == "EmptyBottle") { EmptyBottle = child; }
			if(child.name == "FullBottle") { FullBottle = child; }
		}

	}

	public delegate void PotionActive();
	public static event PotionActive OnPotionActive;
	
	private void DrinkPotion()
	{
		ResourceManager.AudioManager.audioPlay(InitialDrinkSound, 0.3f);
		
		StartCoroutine(ThrowPotion());
	}
	
	IEnumerator ThrowPotion()
	{
		yield return new WaitForSeconds(1.0f);

		ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.CritActivate, 0.25f);

		// EmptyBottle and FullBottle are found by child name in Start, so a child with any other
		// name leaves them null here.
		EmptyBottle.gameObject.SetActive(true);
		FullBottle.gameObject.SetActive(false);

		Destroy(this.gameObject, 5f);
	}
	
	public void IntroAnimationComplete()
	{      
		DrinkPotion();
		
		Damage.UpdateCurrentStats();
		
		//if not null check, intro animation will crash on tapping the Potion if this is null
		if(OnPotionActive != null)
		{
			OnPotionActive();
		}
	}
}
