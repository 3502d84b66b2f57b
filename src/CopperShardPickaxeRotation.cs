/*
 * Rotates the object by speed degrees on each physics step while isRotating is set.
 */
using UnityEngine;

public class CopperShardPickaxeRotation : MonoBehaviour {
	public Vector3 speed = Vector3.up;
	public bool isRotating = true;
	void FixedUpdate() {
		if(isRotating) transform.Rotate(speed);
		else transform.Rotate(new Vector3(0,0,0));
	}
}
