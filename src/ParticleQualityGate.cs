/*
 * Plays the assigned particle system once in Start, only if the flag for the current graphics
 * quality is set: setting 0 checks LowQuality, 1 checks MediumQuality and 2 checks HighQuality,
 * and any other value plays nothing.
 */
using UnityEngine;

public class ParticleQualityGate : MonoBehaviour {
    [SerializeField] bool LowQuality;
    [SerializeField] bool MediumQuality;
    [SerializeField] bool HighQuality;

    [SerializeField] ParticleSystem particleSystemTarget;

	// Use this for initialization
	void Start () {
	    if(GameData.gfxQualitySetting == 0 && LowQuality) {
            particleSystemTarget.Play();
        } else if (GameData.gfxQualitySetting == 1 && MediumQuality) {
            particleSystemTarget.Play();
        } else if (GameData.gfxQualitySetting == 2 && HighQuality) {
            particleSystemTarget.Play();
        }
	}
}
