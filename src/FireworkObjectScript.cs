/*
 * Controls a single firework model. SetXPosition places it and tweens it down to initPositionY,
 * playing a fuse sound when it arrives. When the power becomes Active, it waits a random moment,
 * rises to launchYHeight, plays an explosion and destroys itself. It also destroys itself on the
 * power's Cooldown state or when the pickaxe is switched.
 */
using UnityEngine;
using System.Collections;

public class FireworkObjectScript : MonoBehaviour
{
    [SerializeField] private float minPositionX;
    [SerializeField] private float maxPositionX;
    [SerializeField] private AudioClip LaunchClip;
    [SerializeField] private AudioClip FuseClip;
    [SerializeField] private AudioClip ExplosionClip;
    private float startYPosition;
    [SerializeField] private float launchYHeight = 5;
    [SerializeField] private float initPositionY = -3;
    // Use this for initialization
    void Start()
    {
        startYPosition = transform.position.y;
        PickaxePowerController.PickaxePowerEvent += CheckPowerEvent;
        PickaxeController.PickaxeSwitched += PickaxeSwitched;
    }

    void OnDestroy()
    {
        PickaxePowerController.PickaxePowerEvent -= CheckPowerEvent;
        PickaxeController.PickaxeSwitched -= PickaxeSwitched;
    }

    public void SetXPosition(float xPosition)
    {
        // The two-argument Vector3 constructor sets Z to zero, so any Z offset from the prefab is
        // dropped.
        transform.position = new Vector3(xPosition, transform.position.y);
        LeanTween.moveY(gameObject, initPositionY, 1.0f).setOnComplete(
            () => ResourceManager.AudioManager.audioPlay(FuseClip));
    }

    private void CheckPowerEvent(PickaxePowerController.PowerState pState)
    {
        if (pState == PickaxePowerController.PowerState.Active)
            StartCoroutine(LaunchFirework());
        else if (pState == PickaxePowerController.PowerState.Cooldown)
        {
            Destroy(gameObject);
        }
    }

    void PickaxeSwitched()
    {
        // Unsubscribing first stops further switch events from reaching this object. The this !=
        // null check uses Unity's overloaded equality, which is false once the object has already
        // been destroyed.
        PickaxeController.PickaxeSwitched -= PickaxeSwitched;
        if (this != null)
        {
            Destroy(gameObject);
        }
    }

    IEnumerator LaunchFirework()
    {
        // A random wait of 0 to 0.5 s staggers the models so they do not all launch at the same
        // instant.
        yield return new WaitForSeconds(Random.Range(0.0f, 0.5f));
        ResourceManager.AudioManager.audioPlay(LaunchClip);
        // The rise takes one second; the explosion sound and self-destruction run only in the
        // completion callback.
        LeanTween.moveY(gameObject, launchYHeight, 1.0f).setOnComplete(() =>
        {
            ResourceManager.AudioManager.audioPlay(ExplosionClip);
            Destroy(this.gameObject);
        });
    }
}
