/*
 * Pooled TNT projectile. Each time it is enabled, it plays a throw sound, resets, and launches
 * itself from a random side with extra gravity and random spin. After 0.6 seconds it stops, hides
 * itself, plays the explosion and reports a block hit. One second later it disables itself, so the
 * next activation reuses it.
 */
using UnityEngine;
using System.Collections;

public class TNTBlock : MonoBehaviour
{
    public float xForce;
    public float yForce;
    public float zForce;
    public AudioClip ThrowSound;
    public AudioClip ExplodeSound;

    private Rigidbody BlockRigidbody;
    /// <summary>
    /// Added every physics step in FixedUpdate until the explosion.
    /// </summary>
    private Vector3 tntGravity = new Vector3(0, -9.81f, 0);

    private Vector3 randomRotation;

    private bool hasExploded;
    private ParticleSystem explodeEffect;
    private Renderer sparksEffect;
    private Quaternion initialRotation;

    private void Awake()
    {
        // Rotation captured once so every throw and every explosion can restore it.
        initialRotation = this.transform.rotation;
        BlockRigidbody = GetComponent<Rigidbody>();

        // Only direct children are searched, matched by the names Sparks and ExplodeEffect.
        foreach (Transform child in this.transform)
        {
            if (child.name == "Sparks")
            {
                sparksEffect = child.GetComponent<Renderer>();
            }

            if (child.name == "ExplodeEffect")
            {
                explodeEffect = child.GetComponent<ParticleSystem>();
            }
        }
    }

    private void Update()
    {
        if (!hasExploded)
        {
            // The spin is re-rolled per throw in OnEnable and applied every frame until the
            // explosion, scaled by the frame's share of a physics step so the spin does not
            // depend on the frame rate.
            BlockRigidbody.AddTorque(randomRotation * (Time.deltaTime / Time.fixedDeltaTime));
        }
    }

    void FixedUpdate()
    {
        if (hasExploded)
        {
            return;
        }

        BlockRigidbody.AddForce(tntGravity);
    }

    private void OnEnable()
    {
        ResourceManager.AudioManager.audioPlay(ThrowSound, 0.3f);

        // Each axis gets a torque from -100 to 100, drawn fresh for this throw.
        randomRotation = new Vector3(Random.Range(-100f, 100f), Random.Range(-100f, 100f), Random.Range(-100f, 100f));
        ResetProperties();
        StartCoroutine(ExplodeTNT());
    }

    void ResetRotationAndVelocity()
    {
        this.transform.rotation = initialRotation;

        BlockRigidbody.velocity = Vector3.zero;
        // Kinematic freezes the body so it hangs still at the wall while the explosion plays.
        BlockRigidbody.isKinematic = true;
    }

    private void ResetProperties()
    {
        // Kinematic is cleared first because forces have no effect on a kinematic body.
        BlockRigidbody.isKinematic = false;
        this.GetComponent<Renderer>().enabled = true;

        BlockRigidbody.angularVelocity = Vector3.zero;
        BlockRigidbody.velocity = Vector3.zero;
        BlockRigidbody.AddForce(Vector3.zero);

        foreach (Transform child in this.transform)
        {
            child.GetComponent<Renderer>().enabled = true;
        }

        this.hasExploded = false;
        var randomDirection = CalculateRandomDirection();

        // Direction -1 or 1 mirrors both the start x (±2.689) and the sideways force, so blocks
        // come from either side.
        var newXPosition = 2.689f * randomDirection;
        var newXForce = this.xForce * randomDirection;
        this.transform.position = new Vector3(newXPosition, -2.43f, -5.117f);
        this.transform.rotation = this.initialRotation;

        BlockRigidbody.AddForce(new Vector3(newXForce, this.yForce, this.zForce));

        sparksEffect.enabled = true;
    }

    private int CalculateRandomDirection()
    {
        // Values above 0.5 give -1, so each side has about an even chance.
        if (ResourceManager.rand.NextDouble() > 0.5)
        {
            return -1;
        }
        else
        {
            return 1;
        }
    }

    private IEnumerator DisableGameObject()
    {
        yield return new WaitForSeconds(1f);
        // Deactivation lets TNTAbility enable this object again for a later throw.
        this.gameObject.SetActive(false);
    }

    IEnumerator ExplodeTNT()
    {
        yield return new WaitForSeconds(.6f); //wait for TNT to hit the wall
        this.hasExploded = true;
        ResetRotationAndVelocity();
        sparksEffect.enabled = false;

        this.GetComponent<Renderer>().enabled = false;
        explodeEffect.Play();

        // The special achievement fires only when the current block is bedrock.
        if (GameData.currentBiome.currentBlock.BlockType == BlockIndex.Bedrock)
        {
            Achievements.UnlockSpecial(Achievements.SpecialEvent.TNTAbilityOnBedrock);
        }

        ResourceManager.BlockLevelManager.blockLevelHit(-1);

        ResourceManager.AudioManager.audioPlay(ExplodeSound);

        ResourceManager.camAnimation.TNTQuake(.1f, 0.05f);

        StartCoroutine(DisableGameObject());
    }
}
