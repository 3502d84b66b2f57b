/*
 * When the power turns Active, waits two seconds, flashes the screen white, spawns the frost
 * effect and plays the frozen and frozen-end sounds. Every other power state is ignored.
 */
using UnityEngine;
using System.Collections;

public class CopperShardPickaxeScript : MonoBehaviour
{
    [SerializeField] private GameObject frostEffectPrefab;
    [SerializeField] private AudioClip frozenSound;
    [SerializeField] private AudioClip frozenEndSound;
	// Use this for initialization
	void Start ()
	{
	    PickaxePowerController.PickaxePowerEvent += CheckPowerState;
	}

    void OnDestroy()
    {
        PickaxePowerController.PickaxePowerEvent -= CheckPowerState;
    }

    void CheckPowerState(PickaxePowerController.PowerState pState)
    {
        if(pState == PickaxePowerController.PowerState.Active)
            StartCoroutine(initEffect());
    }

    IEnumerator initEffect()
    {
        // The flash is a 0.1 s fade in, a matching 0.1 s wait, then a 0.5 s fade out, and the
        // frost prefab appears just as the fade out begins.
        yield return new WaitForSeconds(2f);
        ResourceManager.FadeGUI.SetColor(Color.white);
        ResourceManager.FadeGUI.FadeIn(0.1f);
        yield return new WaitForSeconds(0.1f);
        ResourceManager.FadeGUI.FadeOut(0.5f);
        Instantiate(frostEffectPrefab);
        ResourceManager.AudioManager.audioPlay(frozenSound);
        ResourceManager.AudioManager.audioPlay(frozenEndSound, 3f);
    }
}
