/*
 * Drives the on-screen pickaxe: it tilts it from accelerometer readings, registers a hit on a
 * sharp shake, plays tweened swing, unlock, upgrade and switch animations, and keeps its texture
 * in step with a pickaxe value. Start caches renderers, applies the texture, runs per-pickaxe side
 * effects, sets gravity and subscribes to pickaxe switches; OnDestroy removes that subscription
 * and unfreezes the GUI. Each frame, Update passes accelerometer events through a high-pass filter
 * into either RotateToPercent for small tilts or FullRotate for hits. The specialSwinging and
 * stopAccel flags keep accelerometer rotation off the transform while an animation owns it.
 */
using Facebook.Unity;
using System.Collections;
using UnityEngine;

public class PickaxeScript : MonoBehaviour
{
    /// <summary>
    /// When set, Start writes zero into GameData gravity instead of GRAVITY_CONSTANT.
    /// </summary>
    [SerializeField]
    private bool EnableZeroGravity;

    /// <summary>
    /// Static switch read by HandleAccelData; false stops accelerometer tilting and hit detection
    /// for every instance.
    /// </summary>
    public static bool ShouldTrackSwinging = true;

    /// <summary>
    /// Minimum milliseconds between two hits registered by FullRotate.
    /// </summary>
    private const int PickSpeedLimit = 150;
    /// <summary>
    /// Tilt limit in degrees.
    /// </summary>
    private const float swingSpan = 45.0f;
    /// <summary>
    /// Passed to UpdateCreepChance when the Creep pickaxe is the one captured at Start.
    /// </summary>
    private const double CREEP_PICKAXE_CHANCE = 0.2;
    private const float ONFIRE_DURATION = 15;
    /// <summary>
    /// Set by FreezeGUI and cleared by UnFreezeGUI; while true, RotateToPercent and FullRotate
    /// return at once.
    /// </summary>
    public bool stopAccel = false;
    /// <summary>
    /// Raised after every texture refresh in UpdatePickaxeLevelTexture.
    /// </summary>
    public event System.Action TextureUpdateEvent;

    private float fireDurationSeconds;
    /// <summary>
    /// Captured once in Start; UpdatePickaxeLevelTexture and CheckSpecial read this value rather
    /// than the controller's current one.
    /// </summary>
    private Pickaxe pickaxeInstance;

    /// <summary>
    /// Every child renderer, inactive ones included, so HidePickaxe and ShowPickaxe toggle them
    /// together.
    /// </summary>
    private Renderer[] pickaxeRenders;

    private MeshRenderer pickaxeGraphicRenderer;
    private SkinnedMeshRenderer pickaxeGraphicSkinnedRenderer;

    /// <summary>
    /// Renderer on this object, or the first child renderer when there is none.
    /// </summary>
    private Renderer currentRenderer;

    /// <summary>
    /// Started at construction, so the first hit is accepted once PickSpeedLimit ms have passed;
    /// restarted on each accepted hit.
    /// </summary>
    System.Diagnostics.Stopwatch updateStopwatch = System.Diagnostics.Stopwatch.StartNew();

    /// <summary>
    /// Last rotation written by UpdateRotation; RotateToPercent and rotateOnly compare with and
    /// step from this value, not from the transform.
    /// </summary>
    private Vector3 currentRotation = Vector3.zero;

    /// <summary>
    /// Running low-pass average kept between frames by HighPassFilter.
    /// </summary>
    private Vector3 lastAccel = Vector3.zero;
    /// <summary>
    /// True from the start of SwingPickaxe until its swing-out tween completes, which keeps
    /// HandleAccelData from rotating meanwhile.
    /// </summary>
    private bool specialSwinging;

    /// <summary>
    /// Tween ids kept so that a new SwingPickaxe can cancel a swing still in progress.
    /// </summary>
    private int swingingInLeanTweenId, swingingOutLeanTweenId;

    // these settings provide the reasonable default high velocity swing
    private float minAngleSwing;
    private float maxAngleSwing = 30f;
    private float timeToSwingAnimate = .1f;
    private float angleComparison;

    public static PickaxeScript thisInstance;
    /// <summary>
    /// Cached and reused by swingPickaxeAsync, so no new yield object is made per call.
    /// </summary>
    private WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();

    private void Start()
    {
        thisInstance = this;
        pickaxeInstance = PickaxeController.ActivePickaxe;

        // Must run before UpdatePickaxeLevelTexture, which writes the texture into the renderers
        // found here.
        UpdatePickaxeGraphic();

        currentRenderer = GetComponent<Renderer>();
        if (currentRenderer == null)
            currentRenderer = GetComponentInChildren<Renderer>();

        UpdatePickaxeLevelTexture();

        pickaxeRenders = GetComponentsInChildren<Renderer>(true);
        CheckSpecial();

        if (EnableZeroGravity)
        {
            GameData.CurrentPickaxeGravity = 0f;
        }
        else
        {
            GameData.CurrentPickaxeGravity = GameData.GRAVITY_CONSTANT;
        }
        // Applies the gravity value just written.
        GameData.UpdateGravity();

        // Re-applies the texture on each pickaxe switch; removed again in OnDestroy.
        PickaxeController.PickaxeSwitched += UpdatePickaxeLevelTexture;
    }
    void OnDestroy()
    {
        PickaxeController.PickaxeSwitched -= UpdatePickaxeLevelTexture;

        if (ResourceManager.Particle_stars != null)
            ResourceManager.Particle_stars.stopSystem();
        // Clears the frozen GUI state, so a freeze left by an unfinished animation does not
        // outlive this object.
        UnFreezeGUI();
    }

    private void Update()
    {
        HandleAccelData();
    }

    void UpdatePickaxeGraphic()
    {
        pickaxeGraphicRenderer = GetComponentInChildren<MeshRenderer>();
        pickaxeGraphicSkinnedRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
    }

    private void SetPickaxeGraphic(Texture2D texture)
    {
        if (pickaxeGraphicRenderer != null)
            pickaxeGraphicRenderer.material.mainTexture = texture;
        // For the Chest pickaxe the skinned mesh keeps its own texture; only the MeshRenderer gets
        // the new one.
        if (pickaxeGraphicSkinnedRenderer != null && PickaxeController.ActivePickaxe != Pickaxe.Chest)
            pickaxeGraphicSkinnedRenderer.material.mainTexture = texture;
    }

    public void MovePickaxeToDestination(float position, float time)
    {
        LeanTween.moveX(gameObject, position, time);
    }

    /// <summary>
    /// Tweens Z to maxAngleSwing, calls the callback at the peak, then tweens back to minAngleSwing
    /// (0 unless set) in 0.1 s and clears specialSwinging. When a swing is already running, both of
    /// its tweens are cancelled first.
    /// </summary>
    public void SwingPickaxe(System.Action callback)
    {
        float swingAnimationDuration = timeToSwingAnimate;
        if (specialSwinging)
        {
            LeanTween.cancel(swingingOutLeanTweenId);
            LeanTween.cancel(swingingInLeanTweenId);
            // The swing-in only covers the angle left to go. From 15° the duration is (30 - 15) /
            // 30 * 0.1 = 0.05 s. A tilt below 0 (read as 340° and so on) is taken as negative.
            swingAnimationDuration = (maxAngleSwing - (Mathf.Repeat(gameObject.transform.eulerAngles.z + 180f, 360f) - 180f)) / maxAngleSwing * timeToSwingAnimate;
            // The formula gives 0 when the tilt already equals maxAngleSwing; the full duration is
            // used then.
            swingAnimationDuration = swingAnimationDuration == 0f ? timeToSwingAnimate : swingAnimationDuration;
        }
        // Set before the tweens start, so accelerometer input stops at once.
        specialSwinging = true;
        swingingInLeanTweenId = LeanTween.rotateZ(gameObject, maxAngleSwing, swingAnimationDuration).setOnComplete(() =>
        {
            // Runs at the peak, before the swing-out tween is created.
            callback?.Invoke();
            swingingOutLeanTweenId = LeanTween.rotateZ(this.gameObject, minAngleSwing, .1f).setOnComplete(() =>
            {
                specialSwinging = false;
            }).uniqueId;
        }).uniqueId;
    }
    public void SwingPickaxeAsync()
    {
        StartCoroutine(swingPickaxeAsync());
    }
    /// <summary>
    /// The swing starts immediately; the end-of-frame wait follows it and delays nothing.
    /// </summary>
    IEnumerator swingPickaxeAsync()
    {
        SwingPickaxe(null);
        yield return waitForEndOfFrame;
    }

    public void UpdatePickaxeLevelTexture()
    {
        Texture2D texture = PickaxeController.GetModelImage(pickaxeInstance);
        SetPickaxeGraphic(texture);
        TextureUpdateEvent?.Invoke();
    }

    /// <summary>
    /// Turns on the PickaxeAndChest GUI state, blocks accelerometer rotation and snaps the pickaxe
    /// upright.
    /// </summary>
    public void FreezeGUI()
    {
        mainGUI.ToggleGUIState(mainGUI.GUIState.PickaxeAndChest, true);
        stopAccel = true;
        UpdateRotation(0, 0, 0);
    }
    public void UnFreezeGUI()
    {
        mainGUI.ToggleGUIState(mainGUI.GUIState.PickaxeAndChest, false);
        stopAccel = false;
    }

    public void HidePickaxe()
    {
        // Ends an active pickaxe power before the renderers are turned off.
        if (PickaxePowerController.IsActive)
            PickaxePowerController.SetState(PickaxePowerController.PowerState.End);

        currentRenderer.enabled = false;
        foreach (Renderer _renderer in pickaxeRenders)
        {
            _renderer.enabled = false;
        }
    }

    public void ShowPickaxe()
    {
        currentRenderer.enabled = true;
        foreach (Renderer _renderer in pickaxeRenders)
        {
            _renderer.enabled = true;
        }
    }

    IEnumerator unFreezeAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        UnFreezeGUI();
    }

    /// <summary>
    /// Bone plays a switch sound; Creep raises the creep chance; every other pickaxe resets it.
    /// </summary>
    void CheckSpecial()
    {
        switch (pickaxeInstance)
        {
            case Pickaxe.Bone:
                ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.BoneSwitch, .25f);
                break;

            case Pickaxe.Creep:
                ResourceManager.gameLogic.UpdateCreepChance(CREEP_PICKAXE_CHANCE);
                break;
            default:
                ResourceManager.gameLogic.ResetCreepChance();
                break;
        }
    }

    #region Accel

    private void HandleAccelData()
    {
        // Skipped in the editor, during a tweened swing, or when tracking is switched off.
        if (Application.isEditor || specialSwinging || ShouldTrackSwinging == false)
            return;

        if (Input.accelerationEventCount > 0)
        {
            foreach (AccelerationEvent accelEvent in Input.accelerationEvents)
            {
                Vector3 accel = accelEvent.acceleration;
                accel = HighPassFilter(accel);
                // Scales sideways acceleration to a signed share of the hit threshold, sign
                // flipped; for example, with AccelImpactMin 0.5 and a filtered x of -0.25, this is
                // 0.5, a 22.5° tilt.
                float percentage = -1 * accel.x / (PickaxeGO_Controller.AccelImpactMin);
                // NaN arises from 0/0, for example a zero x over a zero threshold; returning skips
                // the rest of this frame's events.
                if (double.IsNaN(percentage))
                {
                    return;
                }
                percentage = (float)System.Math.Round(percentage, 2);
                // Beyond the threshold the event counts as a hit; otherwise the pickaxe tilts in
                // proportion.
                if (System.Math.Abs(accel.x) > PickaxeGO_Controller.AccelImpactMin)
                {
                    FullRotate(percentage);
                }
                else
                {
                    RotateToPercent(percentage);
                }
            }
        }
    }

    /// <summary>
    /// Keeps an exponential moving average and returns raw minus that average, removing slow change
    /// such as gravity; with filter 0.1, average 0 and raw x 1, the average becomes 0.1 and the
    /// output 0.9.
    /// </summary>
    private Vector3 HighPassFilter(Vector3 rawAccel)
    {
        lastAccel.x = (rawAccel.x * PickaxeGO_Controller.AccelFilterValue) + (lastAccel.x * (1.0f - PickaxeGO_Controller.AccelFilterValue));
        lastAccel.y = (rawAccel.y * PickaxeGO_Controller.AccelFilterValue) + (lastAccel.y * (1.0f - PickaxeGO_Controller.AccelFilterValue));
        lastAccel.z = (rawAccel.z * PickaxeGO_Controller.AccelFilterValue) + (lastAccel.z * (1.0f - PickaxeGO_Controller.AccelFilterValue));

        Vector3 output = Vector3.zero;

        output.x = rawAccel.x - lastAccel.x;
        output.y = rawAccel.y - lastAccel.y;
        output.z = rawAccel.z - lastAccel.z;

        return output;
    }

    public void UpdateRotation(float x, float y, float z)
    {
        currentRotation.x = x;
        currentRotation.y = y;
        currentRotation.z = z;

        transform.eulerAngles = new Vector3(currentRotation.x, currentRotation.y, currentRotation.z);
    }

    public void RotateToPercent(float percent)
    {
        if (stopAccel == true)
            return;

        // Changes of 3° or less are ignored: at 20°, a target of 0.5 (22.5°) is skipped while 0.6
        // (27°) is applied.
        if (System.Math.Abs(swingSpan * percent - currentRotation.z) > 3)
        {
            UpdateRotation(0, 0, (swingSpan * percent));
        }
    }

    public void FullRotate(float percent)
    {
        if (stopAccel == true)
            return;

        // Protection against recording two swings from a one swing motion.
        if (updateStopwatch.ElapsedMilliseconds < PickSpeedLimit)
            return;

        updateStopwatch.Reset();
        updateStopwatch.Start();

        // Order per hit: damage the block, count the pick, then step the tilt.
        ResourceManager.BlockLevelManager.blockLevelHit(Damage.currentBlockDamage, false);
        GameData.truePick();
        rotateOnly(percent);
    }

    /// <summary>
    /// Steps 10° toward +45° or -45° by the sign of percent, with 0 counted as positive; from 40°
    /// it snaps to 45°, from 20° it moves to 30°.
    /// </summary>
    void rotateOnly(float percent)
    {
        float increment = 10;
        int sign = System.Math.Sign(percent);

        if (sign >= 0)
        {
            if ((swingSpan - currentRotation.z) <= increment)
            {
                UpdateRotation(0, 0, swingSpan);
            }
            else
            {
                UpdateRotation(0, 0, System.Math.Min(currentRotation.z + increment, swingSpan));
            }
        }
        else
        {
            if ((currentRotation.z - (-swingSpan)) <= increment)
            {
                UpdateRotation(0, 0, -swingSpan);
            }
            else
            {
                UpdateRotation(0, 0, System.Math.Max(currentRotation.z - increment, -swingSpan));
            }
        }
    }
    #endregion

    #region Pickaxe Unlock Animation Code

    /// <summary>
    /// After a 1 s delay, tweens rotation to 315° and moves to x 0 and up; the coroutine hands the
    /// pickaxe to the controller at 3.5 s, after those tweens have finished at 2.2 s and 2.5 s.
    /// </summary>
    public void UnlockSpinOut(Pickaxe pick)
    {
        FreezeGUI();
        ResourceManager.Particle_stars.startSystem();
        LeanTween.rotateZ(gameObject, 315, 1.2f).setEase(LeanTweenType.easeInCubic).setDelay(1.0f);
        LeanTween.moveX(gameObject, 0, 1.2f).setEase(LeanTweenType.easeInCubic).setDelay(1.0f);
        LeanTween.moveY(gameObject, 3.4f, 1.5f).setEase(LeanTweenType.easeInCubic).setDelay(1.0f);

        StartCoroutine(UnlockSpinOutComplete(pick));
    }
    private IEnumerator UnlockSpinOutComplete(Pickaxe pick)
    {
        yield return new WaitForSeconds(3.5f);
        PickaxeGO_Controller.pickaxeUpgradeSwitch(pick);
    }

    /// <summary>
    /// Jumps to a fixed spot, spins four turns in 3 s while dropping back over 4 s, then restores
    /// x, z and tilt from 3 to 3.6 s; at 4 s the stars stop and the GUI unfreezes 1 s later.
    /// </summary>
    public void UnlockSpinIn()
    {
        Vector3 originalPosition = gameObject.transform.position;
        gameObject.transform.position = new Vector3(0.0f, 3.2f, -1.65f);

        LeanTween.rotateAround(gameObject, Vector3.up, 1440f, 3f).setEase(LeanTweenType.easeOutQuad);
        LeanTween.moveY(gameObject, originalPosition.y, 4.0f).setEase(LeanTweenType.easeOutQuad);
        LeanTween.moveX(gameObject, originalPosition.x, 0.6f).setEase(LeanTweenType.easeOutQuad).setDelay(3.0f);
        LeanTween.moveZ(gameObject, originalPosition.z, 0.6f).setEase(LeanTweenType.easeOutQuad).setDelay(3.0f);
        LeanTween.rotateZ(gameObject, 0, 0.6f).setEase(LeanTweenType.easeOutQuad).setDelay(3.0f);

        StartCoroutine(UnlockSpinInComplete());
    }
    private IEnumerator UnlockSpinInComplete()
    {
        yield return new WaitForSeconds(4.0f);
        ResourceManager.Particle_stars.stopSystem();
        StartCoroutine(unFreezeAfterDelay(1.0f));
    }
    #endregion Pickaxe Unlock Animation Code

    #region pickaxeUpgrade
    /// <summary>
    /// Chained callbacks: move in 0.15 s, wait 2 s, spin four turns in 0.75 s, swap texture and
    /// signal the upgrade, spin four more turns in 0.75 s, move back in 0.25 s; isSwitchingPickaxe
    /// stays true until that final step.
    /// </summary>
    public void UpgradeSpin()
    {
        PickaxeGO_Controller.isSwitchingPickaxe = true;

        float rotateDuration = 1.5f;
        Vector3 axis = new Vector3(2.55f, -2.6f, 0);
        float initialZPosition = gameObject.transform.localPosition.z;
        FreezeGUI();
        ResourceManager.mainGUI.returnToDefaultGUI();
        LeanTween.moveZ(gameObject, -1.5f, 0.15f).setOnComplete(() =>
        {
            GameObject.Instantiate(Resources.Load("Prefabs/PickaxeUpgradeEffect"));
            LeanTween.rotateAround(this.gameObject, axis, 1440f, rotateDuration / 2).setDelay(2.0f).setEase(LeanTweenType.easeInCirc).setOnComplete(() =>
            {
                UpdatePickaxeLevelTexture();
                PickaxeController.SignalPickaxeUpgradeEvent();
                LeanTween.rotateAround(this.gameObject, axis, 1440f, rotateDuration / 2).setEase(LeanTweenType.easeOutCirc).setOnComplete(() =>
                {
                    LeanTween.moveZ(this.gameObject, initialZPosition, 0.25f).setOnComplete(() =>
                    {
                        UpdateRotation(0, 0, 0);
                        UnFreezeGUI();
                        PickaxeGO_Controller.isSwitchingPickaxe = false;
                    });
                });
            });
        });
    }
    #endregion pickaxeUpgrade

    #region Pickaxe Switch Animation Code

    /// <summary>
    /// Freezes the GUI state directly but leaves stopAccel unchanged; the 0.6 s wait outlasts the
    /// 0.5 s flip before the controller takes over.
    /// </summary>
    public void SwitchSpinOut(Pickaxe pick)
    {
        mainGUI.ToggleGUIState(mainGUI.GUIState.PickaxeAndChest, true);
        LeanTween.rotateZ(gameObject, -180, 0.5f).setEase(LeanTweenType.easeInCubic);

        StartCoroutine(SwitchSpinOutComplete(pick));
    }
    private IEnumerator SwitchSpinOutComplete(Pickaxe pick)
    {
        yield return new WaitForSeconds(0.6f);
        PickaxeGO_Controller.animateToPickaxeFromSwitch(pick);
    }

    /// <summary>
    /// Turns the pickaxe upright and, 0.5 s later, once that tween is done, releases the GUI
    /// through UnFreezeGUI.
    /// </summary>
    public void SwitchSpinIn()
    {
        LeanTween.rotateZ(gameObject, 0, 0.5f).setEase(LeanTweenType.easeOutCubic);

        StartCoroutine(unFreezeAfterDelay(0.5f));
    }
    #endregion Pickaxe Switch Animation Code
}
