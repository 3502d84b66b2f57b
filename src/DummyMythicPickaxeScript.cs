/*
 * Copies the scene pickaxe's material onto its own renderer. Every frame it faces 180 degrees
 * around Y while matching the scene pickaxe's Z rotation.
 */
using UnityEngine;

public class DummyMythicPickaxeScript : MonoBehaviour {

    [SerializeField] private Renderer meshRenderer;
	void Start ()
	{
	    meshRenderer.material = ResourceManager.PickaxeInScene.GetComponentInChildren<Renderer>().material;
	}
	
	// Update is called once per frame
	void Update () {
        transform.eulerAngles = new Vector3(0,180, ResourceManager.PickaxeInScene.transform.eulerAngles.z);
	}
}
