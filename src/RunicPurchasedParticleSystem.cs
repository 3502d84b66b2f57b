using UnityEngine;
using System.Collections;

/// <summary>
/// The stream of runic that flows into the counter after a purchase; bigger packs flow denser.
/// The object is destroyed by its creator once the flow is over.
/// </summary>
public class RunicPurchasedParticleSystem : MonoBehaviour
{
    private const float FLOW_TIME = 7.0f;

    public void StartRunicFlow(Struts.IAP iap)
    {
        ParticleSystem flow = GetComponent<ParticleSystem>();
        // About one particle a second for every 10 runic bought.
        flow.emissionRate = Mathf.Clamp(Struts.RunicRewardForIAP(iap) / 10f, 5f, 100f);
        flow.Play();
        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.RunicSFX, 0.5f);
        StartCoroutine(endFlow(flow));
    }

    private IEnumerator endFlow(ParticleSystem flow)
    {
        yield return new WaitForSeconds(FLOW_TIME);
        flow.Stop();
    }
}
