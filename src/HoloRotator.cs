/*
 * Spins the object every frame about its local Y axis at speedY degrees per second. The rate is
 * scaled by frame time, so the speed does not depend on frame rate.
 */
using UnityEngine;

public class HoloRotator : MonoBehaviour {


	bool useCenter = false;
	float speedX = 0;
	public float speedY;
	float speedZ = 0;

	void Start () {
		if(useCenter){
			transform.position=GetComponent<Renderer>().bounds.center + transform.position;

		}
	}

	// Update is called once per frame
	void Update () {
		this.transform.Rotate (speedX * Time.deltaTime, speedY * Time.deltaTime, speedZ * Time.deltaTime);
	}
}
