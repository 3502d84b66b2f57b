/*
 * Controls the pickaxe's touch-driven lasers. In the first frames the end points are lerped
 * outward, the centre group first and then left and right, until fully extended. While a touch is
 * held, a short preparation starts the primary beams. From then on, each frame aims the beam at
 * the raycast hit under the pointer and starts a coroutine that counts block hits at a limited
 * rate. Power controller events add secondary and tertiary beams, raise the sound pitch and swap
 * textures. Releasing all touches resets the beams.
 */
using System.Collections;
using UnityEngine;
using EZCameraShake;

using static ResourceManager;

public class MainLaserPickaxeScript : MonoBehaviour {

    [SerializeField]
    private GameObject LaserObjectEndPos;

    [SerializeField]
    private GameObject LaserObjectParent;

    [SerializeField]
    private GameObject[] centerLaserEndPosObject;

    [SerializeField]
    private GameObject[] leftLaserEndPosObject;

    [SerializeField]
    private GameObject[] rightLaserEndPosObject;

    [SerializeField]
    private GameObject[] centerLaserStartPosObject;

    [SerializeField]
    private GameObject[] leftLaserStartPosObject;

    [SerializeField]
    private GameObject[] rightLaserStartPosObject;

    [SerializeField]
    private Texture levelOneTexture;

    [SerializeField]
    private Texture levelTwoTexture;

    [SerializeField]
    private Texture defaultTexture;

    [SerializeField]
    private AudioClip ppActiveAudioClip;

    [SerializeField]
    private AudioClip ppEndAudioClip;

    [SerializeField]
    private AudioClip initLasersAudioClip;

    private baseLaserScript[] laserScript;

    private Vector3 rightLaserEndExtended;

    private Vector3 leftLaserEndExtended;

    private Vector3 centerLaserEndExtended;

    private bool areLasersOn;

    private bool centerLaserOn;

    private float lastTouchTime;

    private float lastLaserBlockHit;

    private bool signalLaserStart;

    private bool isLaserBeingPrepped;

    private bool initAudioPlayed;

    private bool pauseBeforePickaxePower;

    private bool isFirstLaserHit = true;

    private Coroutine laserPrepRoutine;

    // Use this for initialization
    void Start () {
        // Each group's extended target is read from its first end point before TurnLasers(false)
        // pulls every end point back to its start; all end points in a group then share that one
        // target.
        rightLaserEndExtended = rightLaserEndPosObject[0].transform.localPosition;
        leftLaserEndExtended = leftLaserEndPosObject[0].transform.localPosition;
        centerLaserEndExtended = centerLaserEndPosObject[0].transform.localPosition;
        // Passing true also collects components on inactive child objects.
        laserScript = GetComponentsInChildren<baseLaserScript>(true);
        LaserObjectParent.SetActive(false);
        PickaxePowerController.PickaxePowerEvent += onPowerStateChange;
        TurnLasers(false);
    }

    //We should also unsubcribe from our Event Listeners on destruction of this Object...
    private void OnDestroy() {
        PickaxePowerController.PickaxePowerEvent -= onPowerStateChange;
    }

    private void ResetLasers() {
        // Zero means no touch is recorded; the next touch frame in Update stores its start time.
        lastTouchTime = 0;
        signalLaserStart = false;
        isFirstLaserHit = true;
        // A preparation still waiting is dropped, so beams need a new touch and a full hold.
        if (laserPrepRoutine != null) StopCoroutine(laserPrepRoutine);
        isLaserBeingPrepped = false;
        TurnOffLaserBeam();
    }

    private void TurnOffLaserBeam() {
        SetLasersOfType(baseLaserScript.LaserType.Primary, false);
        SetLasersOfType(baseLaserScript.LaserType.Secondary, false);
        SetLasersOfType(baseLaserScript.LaserType.Tertiary, false);
    }

    void Update() {
        // Runs every frame until both groups are extended; each call advances the lerp by one
        // step.
        if (!areLasersOn) {
            TurnLasersOn();
        }

        // Touch is ignored during the white flash at power start; ResetLasers runs instead, as if
        // no finger were down.
        if (Input.touchCount > 0 && !pauseBeforePickaxePower) {
            // The first frame of a touch records its time; on later frames either the beam is
            // aimed or preparation may start.
            if (lastTouchTime == 0) {
                lastTouchTime = Time.time;
            } else if (signalLaserStart == true) {
                Vector3 hitPos = new Vector3();
                RaycastHit h;
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                // On a miss, hitPos stays at the origin, so the beam end moves to world zero.
                if (Physics.Raycast(ray, out h, 100f)) {
                    hitPos = h.point;
                }

                LaserObjectEndPos.transform.position = hitPos;

                // A new hitLaserBlock coroutine starts on every frame the beam is live; the time
                // checks inside it limit how often hits count.
                StartCoroutine(hitLaserBlock());
            } else {
                // Preparation can start only within 0.25 s of the touch start and when none is
                // pending; after that window, the touch fires no beam until it is released and
                // made again.
                if ((Time.time - lastTouchTime) <= 0.25f && isLaserBeingPrepped == false) {
                    laserPrepRoutine = StartCoroutine(signalLaserStartRoutine()); 
                }
            }

        } else {
            // Any frame with no touch, or during the power-start pause, clears the touch state and
            // ends all beams.
            ResetLasers();
        }
    }

    /// <summary>
    /// Sets the laser pitch
    /// </summary>
    /// <param name="enabled"></param>
    private void SetActivePowerPitch(bool enabled) {
        if (enabled) {
            // Max pitch is 2.0 during the power; turning it off resets both the max and the
            // current pitch to 1.0, so no raised pitch remains.
            for (int i = 0; i < laserScript.Length; i++) {
                laserScript[i].SetMaxSoundPitch(2.0f);
            }
        } else {
            for (int i = 0; i < laserScript.Length; i++) {
                laserScript[i].SetMaxSoundPitch(1.0f);
                laserScript[i].SetSoundPitch(1.0f);
            }
        }
    }

    /// <summary>
    /// This will turn the laser ON or OFF based on the baseLaserScript.LaserType
    /// </summary>
    /// <param name="laserType"></param>
    /// <param name="enable"></param>
    private void SetLasersOfType(baseLaserScript.LaserType laserType, bool enable) {
        for (int i = 0; i < laserScript.Length; i++) {
            // Each laser is matched by its own type field; lasers of other types are left as they
            // are.
            if (laserScript[i].currentLaserType == laserType) {
                if (enable) {
                    laserScript[i].SetState(baseLaserScript.State.Start);
                } else {
                    laserScript[i].SetState(baseLaserScript.State.End);
                }
            }
        }
    }
    /// <summary>
    /// This will set all of the lasers to this specified texture
    /// </summary>
    /// <param name="laserTexture"></param>
    private void SetLaserTexture(Texture laserTexture) {
        for (int i = 0; i < laserScript.Length; i++) {
            laserScript[i].SetLaserTexture(laserTexture);
        }
    }

    private void onPowerStateChange(PickaxePowerController.PowerState powerState) {
        // LevelOne and LevelTwo change only the texture; any other state besides Active and End
        // restores the default texture.
        switch (powerState) {
            case PickaxePowerController.PowerState.Active:
                StartCoroutine(startPickaxePower());
                break;
            case PickaxePowerController.PowerState.End:
                StartCoroutine(endPickaxePower());
                break;
            case PickaxePowerController.PowerState.LevelOne:
                SetLaserTexture(levelOneTexture);
                break;
            case PickaxePowerController.PowerState.LevelTwo:
                SetLaserTexture(levelTwoTexture);
                break;
            default: 
                SetLaserTexture(defaultTexture);
                break;
        }
    }

    private IEnumerator signalLaserStartRoutine() {
        isLaserBeingPrepped = true;
        // Because of this 0.5 s hold, a beam appears only if the touch lasts through it;
        // ResetLasers stops this coroutine when the finger lifts.
        yield return new WaitForSeconds(0.5f);
        isLaserBeingPrepped = false;
        signalLaserStart = true;
        // Set again so the first hitLaserBlock after the beam appears waits before it counts hits.
        isFirstLaserHit = true;
        LaserObjectParent.SetActive(true);
        SetLasersOfType(baseLaserScript.LaserType.Primary, true);
        // During an active power all three laser types start together; otherwise only the
        // primaries start.
        if (PickaxePowerController.IsActive) {
            SetLasersOfType(baseLaserScript.LaserType.Secondary, true);
            SetLasersOfType(baseLaserScript.LaserType.Tertiary, true);
        }
    }

    private IEnumerator hitLaserBlock() {
        // Hits are gated by the time since lastLaserBlockHit, which all the per-frame coroutines
        // share, so overlapping runs still count at most one hit per window.
        if (!isFirstLaserHit) {
            // With the power active, a laser pick and a touch pick are counted at most every 0.1
            // s, about every sixth frame at 60 fps.
            if (PickaxePowerController.IsActive && ((Time.time - lastLaserBlockHit) > 0.1f)) {
                GameData.laserPick();
                GameData.touchPick();

                lastLaserBlockHit = Time.time;
                yield return null;
            }
            // Without the power, a touch pick is counted at most every 0.25 s; after a power hit,
            // this check sees a gap of one frame and is skipped.
            if ((Time.time - lastLaserBlockHit) > 0.25f) {
                GameData.touchPick();
                lastLaserBlockHit = Time.time;
            }
        } else {
            yield return new WaitForSeconds(0.25f); // This prevents a quick refire on the laser blocks while the laser is coming into effect
            // Since a coroutine starts every frame, several may be waiting here at once; each one
            // clears the flag when its wait ends.
            isFirstLaserHit = false;
        }
        yield return null;
    }

    private IEnumerator startPickaxePower() {
        pauseBeforePickaxePower = true; // This is necessary because the new lasers are brighter than the old ones and can't be overridden by the fade to white effect
        ResourceManager.FadeGUI.SetColor(Color.white);
        ResourceManager.FadeGUI.FadeIn(0.1f);
        ResourceManager.AudioManager.audioPlay(ppActiveAudioClip, 1);
        yield return new WaitForSeconds(0.1f);
        ResourceManager.FadeGUI.FadeOut(0.5f);
        SetActivePowerPitch(true);
        pauseBeforePickaxePower = false;
        // The shake fades in over half the base power duration and out over the other half, so it
        // spans the whole base duration.
        CameraShaker.Instance.ShakeOnce(3.0f, 16.29f, PickaxePowerController.BaseDuration / 2, (PickaxePowerController.BaseDuration / 2), new Vector3(0.4f, 0.15f, 0), new Vector3(0, 0, 0));
        yield return new WaitForSeconds(0.5f);
        // Power beams use the level-two texture from the start, whatever level event came before.
        SetLaserTexture(levelTwoTexture);
        SetLasersOfType(baseLaserScript.LaserType.Secondary, true);
        SetLasersOfType(baseLaserScript.LaserType.Tertiary, true);
    }

    private IEnumerator endPickaxePower() {
        ResourceManager.AudioManager.audioPlay(ppEndAudioClip, 0.5f);
        ResourceManager.FadeGUI.SetColor(Color.white);
        ResourceManager.FadeGUI.FadeInWithHold(0.5f, 1.0f);
        // This 1.5 s wait equals the 0.5 and 1.0 passed to the fade call added together.
        yield return new WaitForSeconds(1.5f);
        SetActivePowerPitch(false);
        SetLasersOfType(baseLaserScript.LaserType.Secondary, false);
        SetLasersOfType(baseLaserScript.LaserType.Tertiary, false);
        SetLaserTexture(defaultTexture);
    }

    private void TurnLasers(bool turnOn) {
        if (!turnOn) {
            // The collapsed end points are extended again from here by TurnLasersOn.
            for (int i = 0; i < centerLaserEndPosObject.Length; i++) {
                // Assumes that centerLaserStartPosObject array size is equal to centerLaserEndPosObject size
                centerLaserEndPosObject[i].transform.localPosition = centerLaserStartPosObject[i].transform.localPosition;
            }
            for (int i = 0; i < leftLaserEndPosObject.Length; i++) {
                // Assumes that leftLaserStartPosObject array size is equal to leftLaserEndPosObject size
                leftLaserEndPosObject[i].transform.localPosition = leftLaserStartPosObject[i].transform.localPosition;
            }
            for (int i = 0; i < rightLaserEndPosObject.Length; i++) {
                // Assumes that rightLaserStartPosObject array size is equal to rightLaserEndPosObject size
                rightLaserEndPosObject[i].transform.localPosition = rightLaserStartPosObject[i].transform.localPosition;
            }
        } else {
            TurnLasersOn();
        }
    }

    private void TurnLasersOn() {
        if (!centerLaserOn) {
            for (int i = 0; i < centerLaserEndPosObject.Length; i++) {
                // The lerp covers deltaTime × 5 of the remaining gap per frame, about 8% at 60
                // fps, so it slows as it nears the target.
                centerLaserEndPosObject[i].transform.localPosition = Vector3.Lerp(centerLaserEndPosObject[i].transform.localPosition, centerLaserEndExtended, Time.deltaTime * 5.0f);
            }

            // Only the last end point is checked; Vector3 == counts positions within about 1e-5 as
            // equal, which the shrinking lerp eventually reaches.
            if (centerLaserEndPosObject[(centerLaserEndPosObject.Length-1)].transform.localPosition == centerLaserEndExtended) {
                centerLaserOn = true;
            }
        } else {
            if (!initAudioPlayed) {
                // Plays once, when the side lasers begin to extend.
                ResourceManager.AudioManager.audioPlay(initLasersAudioClip, 0.1f);
                initAudioPlayed = true;
            }
            // Left and right are stepped in one loop over the left array's length, so the right
            // array must be at least as long.
            for (int i = 0; i < leftLaserEndPosObject.Length; i++) {
                leftLaserEndPosObject[i].transform.localPosition = Vector3.Lerp(leftLaserEndPosObject[i].transform.localPosition, leftLaserEndExtended, Time.deltaTime * 5.0f);
                rightLaserEndPosObject[i].transform.localPosition = Vector3.Lerp(rightLaserEndPosObject[i].transform.localPosition, rightLaserEndExtended, Time.deltaTime * 5.0f);
            }

            // Completion is judged by the last right end point; after that, Update stops calling
            // this method.
            if (rightLaserEndPosObject[(rightLaserEndPosObject.Length - 1)].transform.localPosition == rightLaserEndExtended) {
                areLasersOn = true;
            }
        }
    }
}
