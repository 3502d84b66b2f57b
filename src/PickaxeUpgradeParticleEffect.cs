/*
 * Places a hologram effect to suit the active pickaxe, then drives its gather scale and rotation
 * speed through timed phases with sounds and finally destroys its own object. Start picks a pose
 * and rotator speed per pickaxe, and StartEffectExpand runs the phases in a fixed order.
 */
using System.Collections;
using UnityEngine;

public class PickaxeUpgradeParticleEffect : MonoBehaviour
{
    private HologramControlScript hControlScript;
    private HoloRotator hRotatorScript;

    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private AudioClip upgradeInitAudioEffect, fadeOutAudioEffect, upgradeWoosh;
    // Use this for initialization
    void Start()
    {
        hControlScript = transform.GetComponentInChildren<HologramControlScript>();
        hRotatorScript = transform.GetComponentInChildren<HoloRotator>();
        switch (PickaxeController.ActivePickaxe)
        {
            case Pickaxe.Alien:
                transform.position = new Vector3(0.786f, -1.223f, -1.687f);
                transform.eulerAngles = new Vector3(343f, 159f, 13.53f);
                hRotatorScript.speedY = 500f;
                break;
            case Pickaxe.Torch:
                transform.position = new Vector3(1.26f, -1.223f, -1.687f);
                transform.eulerAngles = new Vector3(344.7979f, 157.6927f, 18.24069f);
                hRotatorScript.speedY = 500f;
                // Torch's effect is parented to the pickaxe in the scene, or to an object named
                // "Pickaxe", so it follows that pickaxe as it moves; the world position set above
                // is kept by the parenting.
                if(ResourceManager.PickaxeInScene != null)
                    transform.parent = ResourceManager.PickaxeInScene.transform;
                else
                    transform.parent = GameObject.Find("Pickaxe").transform;
                break;
            case Pickaxe.Lightning:
                transform.position = new Vector3(0.52f, -1.09f, -1.66f);
                transform.eulerAngles = new Vector3(345f, 147.278f, 357.9877f);
                hRotatorScript.speedY = 500f;
                break;

            case Pickaxe.Chest:
                transform.position = new Vector3(1.01f, -1.61f, -1.66f);
                transform.eulerAngles = new Vector3(336f, 161f, 2.7f);
                hRotatorScript.speedY = 500f;
                break;

            case Pickaxe.Laser:
                transform.position = new Vector3(0.6f, -1.13f, -2.833f);
                transform.eulerAngles = new Vector3(332f, 161f, 2.7f);
                hRotatorScript.speedY = 300f;
                break;

            case Pickaxe.MythicHammer:
                transform.position = new Vector3(1.01f, -1.2f, -2f);
                transform.eulerAngles = new Vector3(-14.75f, 147.15f, -1.93f);
                hRotatorScript.speedY = 300f;
                break;

            case Pickaxe.Bone:
                transform.position = new Vector3(0.85f, -1.03f, -1.66f);
                transform.eulerAngles = new Vector3(345f, 147.278f, 357.9877f);
                hRotatorScript.speedY = 300f;
                break;

            // Coral keeps the prefab's rotator speed, PaintBrush also its rotation, and other
            // pickaxes the whole prefab pose.
            case Pickaxe.Coral:
                transform.position = new Vector3(0.629f, -1.156f, -1.66f);
                transform.eulerAngles = new Vector3(345f, 147.278f, 357.9877f);
                break;

            case Pickaxe.PaintBrush:
                this.transform.position = new Vector3(0.55f, -1.12f, -1.755f);
                break;

            default:
                break;
        }
        StartCoroutine(StartEffectExpand());
    }

    /// <summary>
    /// Each loop advances t by deltaTime divided by a duration, so dividing by 0.05 ends after
    /// about 0.05 s; the loop leaves once t reaches 1, so the last scale written stays just short
    /// of the target. Order: Torch-only grow from 1 to 5, wait 2.9 s, shrink to 0.5, woosh and grow
    /// to 6 in 0.2 s, slow rotation to 25, wait 2 s, grow to 50 over 2 s.
    /// </summary>
    IEnumerator StartEffectExpand()
    {
        audioSource.PlayOneShot(upgradeInitAudioEffect);
        audioSource.PlayOneShot(fadeOutAudioEffect);
        if(PickaxeController.ActivePickaxe == Pickaxe.Torch)
        {
            float t = 0;
            while (t < 1.0f)
            {
                hControlScript.GatherScale = Mathf.Lerp(1, 5, t);
                yield return new WaitForEndOfFrame();
                t += Time.deltaTime / 0.05f;
            }
        }
        yield return new WaitForSeconds(2.9f);

        float time = 0;
        while (time < 1.0f)
        {
            hControlScript.GatherScale = Mathf.Lerp(1, 0.5f, time);
            yield return new WaitForEndOfFrame();
            time += Time.deltaTime / 0.05f;
        }

        audioSource.PlayOneShot(upgradeWoosh);
        time = 0;
        while (time < 1.0f)
        {
            hControlScript.GatherScale = Mathf.Lerp(0.5f, 6f, time);
            yield return new WaitForEndOfFrame();
            time += Time.deltaTime / 0.2f;
        }
        hRotatorScript.speedY = 25f;
        yield return new WaitForSeconds(2.0f);
        time = 0;
        while (time < 1.0f)
        {
            hControlScript.GatherScale = Mathf.Lerp(6, 50, time);
            yield return new WaitForEndOfFrame();
            time += Time.deltaTime / 2.0f;
        }
        // Removed 1.5 s after the final growth.
        Destroy(this.gameObject, 1.5f);
    }
}
