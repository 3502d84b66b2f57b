using UnityEngine;
using System.Collections;

/// <summary>
/// This class is used for the Wind effect in the mesa biome effect.
/// </summary>
public class MesaEffect : MonoBehaviour
{
    [SerializeField]
    private AudioSource audioSource;

    [SerializeField]
    private AudioClip MesaWind;

    void Start()
    {
        audioSource.PlayOneShot(MesaWind, 0.5f);
        StartCoroutine(EndEffect());
    }

    /// <summary>
    /// Emission stops after 0.9 s. The object lives 1 s longer so already emitted particles can
    /// finish.
    /// </summary>
    IEnumerator EndEffect()
    {
        yield return new WaitForSeconds(.9f);
        this.GetComponent<ParticleSystem>().Stop();
        yield return new WaitForSeconds(1f);
        Destroy(this.gameObject);
    }
}
