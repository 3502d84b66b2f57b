using UnityEngine;
using System.Collections;

/// <summary>
/// Thrown empty bottle: spins and shrinks until its first hit, and plays hit and break sounds.
/// </summary>
public class PotionEmpty : MonoBehaviour {
	
	public AudioClip GlassHitSound;
	public AudioClip GlassBreakSound;
	
	public float xForce;
	public float yForce;
	public float zForce;
	
	public float targetScale;
	public float shrinkSpeed;
	
	public float AudioThresholdValue = 0.001f;
	
	private Vector3 randomRotation;
	
	//bool for preventing overlapping Glass Break Sound
	private bool hasBroken;
	
	//bool for rotation stop on collision
	private bool hasHit;
	
	//Potion tends to get broken on glass break sound twice, this stops the second overlapping sound from playing	
	private string colliderName;
	
	private Rigidbody potionRigidBody;
	
	private bool AudioBreakThreshold = false;
	
	
	void Awake() {
		potionRigidBody = transform.GetComponent<Rigidbody>();
	}
	
	// Use this for initialization
	void Start () 
		{
			randomRotation =  new Vector3(Random.Range(-100f, 100f), Random.Range(-100f, 100f), Random.Range(-100f, 100f));
		}
	
	// Update is called once per frame
	void Update () 
		{
			// After the first contact the spin and shrink stop.
			if(hasHit) { return; }
			potionRigidBody.AddTorque(randomRotation * (Time.deltaTime / Time.fixedDeltaTime));
			
			transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(targetScale, targetScale, targetScale), Time.deltaTime * shrinkSpeed);
		}
	
	void OnEnable() 
		{
			// Position and force are reapplied whenever the object is enabled, so each enable
			// throws the bottle from the same start.
			transform.position = new Vector3(2.31f, -1.53f, -5.51f);
			potionRigidBody.isKinematic = false;
			potionRigidBody.AddForce(new Vector3(xForce, yForce, zForce));
		}
	
	void OnTriggerEnter(Collider colider) {
		
		//if bottle broke, ignore any further contacts
		if(hasBroken) { return; }
		
		//only play the glass break sound for one over dramatic contact on the wooden floor
		if(colider.name == "Quad_Floor")
			{
				hasBroken = true;
				hasHit = true;
				ResourceManager.AudioManager.audioPlay(GlassBreakSound, 1);
				return;
			}
		
		// Repeat contacts with the same collider, or ones within the threshold delay, do not
		// replay the hit sound.
		if(colliderName != colider.name && !AudioBreakThreshold)
			{
				colliderName = colider.name;
				
				hasHit = true;
				ResourceManager.AudioManager.audioPlay(GlassHitSound, 1);
				AudioBreakThreshold = true;
				StartCoroutine(DelayResetAudio());
			}
		
	}
	
	IEnumerator DelayResetAudio() {
		
		yield return new WaitForSeconds(AudioThresholdValue);
		AudioBreakThreshold = false;
		
	}
}
