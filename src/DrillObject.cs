using UnityEngine;

/// <summary>
/// Visual, sound and damage side of one drill use; destroys itself once the duration is spent.
/// </summary>
public class DrillObject : MonoBehaviour {

	//_______________________________
	//OBJECTS
	//_______________________________

	private enum DrillState {
		Init,
		SpinningUp,
		Running,
		SpinningDown
	}

	//_______________________________
	//ANIMATIONS
	//_______________________________

	public float PositionTolerance = 0.5f;
	public float RotateSpeed = 1000f;

	//_______________________________
	//VARIABLE DECLERATION
	//_______________________________
	public AudioClip StartUpSound;
	public AudioClip DrillLoop;
	public AudioSource CurrentAudioSource;

	//_______________________________
	//Drill Object Animations
	//_______________________________

	public const float DRILL_INTERVAL = 0.08f;
	public const float DRILL_STARTUP = 0.7f;

	private Vector3 BasePosition;
	private Vector3 RandomPosition;

	private float durationTimer;
	private double damage;

	//_______________________________
	//References Declarations
	//_______________________________
	private ParticleSystem DrillSteam;
	private ParticleEmitter SparkParticleEmitter;
	private GameObject MainDrillTop;
	private GameObject MainDrill;

	//_______________________________
	//Drill Materials
	//_______________________________
	public Material[] DrillLevelMaterial; 
	
	//_______________________________
	//Drill Status
	//_______________________________
	private DrillState CurrentDrillState;

	//_______________________________
	//MATERIAL CHANGES
	//_______________________________
	private Renderer DrillTopRender;

	//_______________________________
	//Initilize
	//_______________________________
	void Awake() {

		//Get the Particle System
		foreach(Transform child in transform) {
			if(child.name == "DrillParticleSystem") {
				DrillSteam = child.GetComponent<ParticleSystem>();
			}
		}

		SparkParticleEmitter = transform.FindChild("Sparks").gameObject.GetComponent<ParticleEmitter>();

		MainDrill = transform.FindChild("DrillObject").gameObject;
		MainDrillTop = MainDrill.transform.FindChild("DrillTop").gameObject;

		DrillTopRender = MainDrillTop.GetComponentInChildren<Renderer>();

		// The drill tweens here from its start position above the bench before running.
		BasePosition = new Vector3(0f, -0.226f, -1.436f);	
	}

	// Use this for initialization
	void Start () {
		ActivateDrill();
	}
	
	// Update is called once per frame
	void Update () {


		switch(CurrentDrillState)
		{
			case DrillState.Running:
				//Move the parent transform +- a random axis, to create randomized jitter.
				float rX = UnityEngine.Random.Range(-1, 2) * PositionTolerance;
				float rY = UnityEngine.Random.Range(-1, 2) * PositionTolerance;
				RandomPosition = new Vector3(rX * Time.deltaTime, rY * Time.deltaTime, 0);
				transform.Translate(RandomPosition.x, RandomPosition.y, RandomPosition.z);
				MainDrillTop.transform.Rotate(Vector3.forward * Time.deltaTime * RotateSpeed);
			break;
			
			case DrillState.SpinningDown:
				// Speed drops 5% per frame, so spin-down speed depends on frame rate.
				RotateSpeed -= RotateSpeed * 0.05f;
				MainDrillTop.transform.Rotate(Vector3.forward * Time.deltaTime * RotateSpeed);
				// Fades from the 0.1 loop volume to silence in about one second.
				CurrentAudioSource.volume -= Time.deltaTime * 0.1f;
			break;

		}


	}

	void ActivateDrill() {

		InitDrill();

		durationTimer = PlayerController.Drill.Duration;


		damage = PlayerController.Drill.DamageAbility;
		// Hits start after 0.7 s, during the descent tween, then land every 0.08 s until the
		// duration runs out; 10 seconds gives about 125 hits.
		InvokeRepeating("drillBlock", DRILL_STARTUP, DRILL_INTERVAL);
		LeanTween.move(gameObject, BasePosition, 0.588f).setEase(LeanTweenType.easeOutCirc).setOnComplete(StartDrillSequence);
	}



	//_______________________________
	//DRILL INIT
	//_______________________________
	void EnableSparkParticleSystem() {
		SparkParticleEmitter.emit = true;
  	}

  	void DisableSparkParticleSystem() {
  		SparkParticleEmitter.maxEmission = 0;
  		DrillSteam.emissionRate = 0;
	}


	void InitDrill() {

		//Set Drill to an axis above the Tool Bench
		transform.position = new Vector3(0, -3.38f, -1.46f);

		//Set Material based on Level, then play startup sequence from the Particle system, and then
		//Tween it down to the start position.
		DrillTopRender.material = DrillLevelMaterial[PlayerController.Drill.Level -1];
		ResourceManager.AudioManager.audioPlay(StartUpSound, 1);
		DrillSteam.Play();

		CurrentDrillState = DrillState.SpinningUp;

	}

	void StartDrillSequence()
	{
		CurrentDrillState = DrillState.Running;

		CurrentAudioSource.clip = DrillLoop;
		CurrentAudioSource.loop = true;
		CurrentAudioSource.volume = 0.1f;
		CurrentAudioSource.Play();

		EnableSparkParticleSystem();
	}

	void DeActivateDrill() {

		Destroy(gameObject);

	}

	//_______________________________
	//DRILL FUNCTION
	//_______________________________

	void drillBlock() {
		
		if(durationTimer > 0) {
			ResourceManager.BlockLevelManager.blockLevelHit(damage, true);
			durationTimer -= DRILL_INTERVAL;
			// Spin-down starts on the hit that takes the timer below zero; the next call stops the
			// hits and leaves.
			if(durationTimer < 0) {
				CurrentDrillState = DrillState.SpinningDown;
			}
		}
		else 
		{
			// Stops the repeating hit calls so no damage is dealt during the exit tween.
			CancelInvoke();

			DisableSparkParticleSystem();


			//Reset Drill to spin down on the primary axis, so it's not misaligned from all the Random Axis movements before disabling.
			CurrentAudioSource.Stop();
			CurrentAudioSource.PlayOneShot(StartUpSound);

			// The object is destroyed only after this 2 second exit tween completes.
			LeanTween.move(this.gameObject, new Vector3(-0.209f, -3.891f, -1.162f), 2.0f).setEase(LeanTweenType.easeInQuart).setOnComplete(DeActivateDrill);


		}
	}


}
