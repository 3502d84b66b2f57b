/*
 * Plays the portal buzz, then after 9 seconds the pass-through sound and a 10-second tween of the
 * portal's local z to -1; the object is destroyed 3 seconds after that tween starts.
 */
using System.Collections;
using UnityEngine;

public class PrestigeEffectScript : MonoBehaviour
{
    [SerializeField]
    private AudioClip passThroughPortal;

    [SerializeField]
    private AudioClip portalBuzz;

    [SerializeField]
    private GameObject portalEffect;

    void Start()
    {
        ResourceManager.AudioManager.audioPlay(portalBuzz, 3.5f);
        StartCoroutine(StartEffect());
    }

    IEnumerator StartEffect()
    {
        yield return new WaitForSeconds(9f);
        ResourceManager.AudioManager.audioPlay(passThroughPortal, 2f);
        LeanTween.moveLocalZ(portalEffect, -1f, 10f).setEase(LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(3f);
        Destroy(this.gameObject);
    }
}
