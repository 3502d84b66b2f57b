/*
 * Starts or stops the ParticleSystem on the same GameObject, looking it up again on every call.
 */
using UnityEngine;

public class psGeneric : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    public void startSystem() {
        this.gameObject.GetComponent<ParticleSystem>().Play();
    }
    
    public void stopSystem() {
        this.gameObject.GetComponent<ParticleSystem>().Stop();
    }
}
