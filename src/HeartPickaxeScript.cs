/*
 * Plays a pickaxe power animation when the power controller raises its Active state. The object
 * tweens to a pulse pose, then pulses in scale four times and spawns a heart effect on each pulse.
 * While the power lasts it also keeps spawning mobs at a fixed interval. Control passes from the
 * event handler to startAnimation, then to the resizePulse coroutine, which starts
 * startPowerEffect once. When the power ends, swing tracking is restored and the pose is tweened
 * back.
 */
using UnityEngine;
using System.Collections;

using static ResourceManager;

public class HeartPickaxeScript : MonoBehaviour {

    [SerializeField]
    private GameObject heartExplosion;

    [SerializeField]
    private float rateMobToSpawn = 0.5f;

    private bool shouldSpawn = false;

    [SerializeField]
    private Vector3 positionToPulse = new Vector3(-0.02f, -3.69f, 0f);

    [SerializeField]
    private Vector3 rotationToPulse = new Vector3(0f, 0f, -45f);

    [SerializeField]
    private float scaleToBounce = 1.8f;

    private float initialScale = 1.0f;

    private bool hasStarted = false;

    private WaitForSeconds waitForSeconds;

    [SerializeField]
    private AudioClip heartExplosionSound;

    private Vector3 initialPosition;

    private Vector3 initialRotation;

    void Start() {

        initialScale = 1.561505f;
        initialPosition = new Vector3(2.05f, -2f, 0f);
        initialRotation = new Vector3(0f, 0f, 0f);
        // The wait object is cached so the spawn loop reuses it on every pass; changing
        // rateMobToSpawn after Start does not affect it.
        waitForSeconds = new WaitForSeconds(rateMobToSpawn);
        // This subscription to the static event is paired with the unsubscribe in OnDestroy.
        PickaxePowerController.PickaxePowerEvent += CheckPowerEffect;
    }

    void CheckPowerEffect(PickaxePowerController.PowerState pState) {
        if (pState == PickaxePowerController.PowerState.Active) {
            startAnimation();
        }
    }

    void OnDestroy() {
        PickaxePowerController.PickaxePowerEvent -= CheckPowerEffect;
    }
	
	private void startAnimation() {
        // Swing tracking is turned off so the tweens below control the pose; startPowerEffect
        // turns it back on.
        PickaxeScript.ShouldTrackSwinging = false;
        LeanTween.moveLocal(gameObject, positionToPulse, 1.0f);
        LeanTween.rotateLocal(gameObject, rotationToPulse, 1.0f).setOnComplete(() => {
          ResourceManager.AudioManager.audioPlay(heartExplosionSound, 1);
          StartCoroutine(resizePulse());
        });   
    }

    private IEnumerator resizePulse() {
        for (int i = 0; i < 4; i++) {
            Destroy(Instantiate(heartExplosion), 2f);
            // Each pulse grows to scaleToBounce in 0.5 s and eases back over 2 s; with the 2 s
            // wait below, the four pulses take about 8 s.
            LeanTween.scale(gameObject, new Vector3(scaleToBounce, scaleToBounce, scaleToBounce), 0.5f).setEaseOutBack().setOnComplete(() => {
                LeanTween.scale(gameObject, new Vector3(initialScale, initialScale, initialScale), 2.0f).setEaseInCirc();

                // Only the first finished pulse starts the spawn loop, and the flag stays set
                // until that loop ends.
                if (!hasStarted) {
                    hasStarted = true;
                    StartCoroutine(startPowerEffect());
                }
            });
            yield return new WaitForSeconds(2.0f);
        }
    }

    private IEnumerator startPowerEffect() {
        yield return new WaitForSeconds(0.5f);
        // Spawns one mob every rateMobToSpawn seconds (0.5 s by default) until the controller
        // reports the power inactive.
        while (PickaxePowerController.IsActive) {
            ResourceManager.MobController.ShowAnyMobIgnoreBiome();
            yield return waitForSeconds;
        }
        LeanTween.scale(gameObject, new Vector3(initialScale, initialScale, initialScale), 1.0f).setEaseInCirc();
        hasStarted = false;
        PickaxeScript.ShouldTrackSwinging = true;
        ResetRotation();
    }

    void ResetRotation() {
        LeanTween.moveLocal(gameObject, initialPosition, 1.0f);
        LeanTween.rotateLocal(gameObject, initialRotation, 1.0f);
    }
}
