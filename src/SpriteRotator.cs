using UnityEngine;

public class SpriteRotator : MonoBehaviour {

    [SerializeField] float rateOfRotation;

    // Use this for initialization
    void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
        // rateOfRotation is in degrees per second around Z; negative spins the other way.
        transform.Rotate(0, 0, rateOfRotation * Time.deltaTime);
	}
}
