/*
 * Plays the moon intro: a sound, then a child object rises to local y 1.6 over 2 seconds with an
 * overshooting ease. When the tween finishes, the transition object turns on and a coroutine hides
 * the collected particle systems 0.2 seconds later, then destroys the whole effect after one more
 * second.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Handles the intro and outro of the Moon Biome Effect.
/// </summary>
public class MoonBiomeEffect : MonoBehaviour
{
    [SerializeField]
    private AudioSource audioSource;

    [SerializeField]
    private AudioClip moonEffectIntro;

    [SerializeField]
    private AudioClip mooneffectTransition;

    [SerializeField]
    private GameObject childParticleSystem;

    [SerializeField]
    private GameObject transitionParticleSystem;

    private ParticleSystem[] ufoParticleSystems;

    private Vector3 positionVector;

    void Start()
    {
        // Collected once at Start, and Unity skips inactive objects here, so anything switched on
        // later is not hidden by EndTransition.
        ufoParticleSystems = this.GetComponentsInChildren<ParticleSystem>();
       
        positionVector = childParticleSystem.transform.position;

        audioSource.PlayOneShot(moonEffectIntro);

        LeanTween.moveLocalY(childParticleSystem, 1.6f, 2f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
        {
            transitionParticleSystem.SetActive(true);
            StartCoroutine(EndTransition());
        });
    }

    IEnumerator EndTransition()
    {
        yield return new WaitForSeconds(.2f);
        for (int i = 0; i < ufoParticleSystems.Length; i++)
        {
            ufoParticleSystems[i].gameObject.SetActive(false);
        }        

        yield return new WaitForSeconds(1f);
        Destroy(this.gameObject);
    }
}
