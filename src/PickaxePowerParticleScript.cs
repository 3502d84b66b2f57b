/*
 * Plays a group of particle systems, or a white GUI fade, plus audio clips when the power
 * controller reaches a listed state or raises a listed transition, and stops them when it reports
 * anything else. A non-empty StateTrigger takes precedence, and TransitionStateTrigger is only
 * listened to when StateTrigger is empty. Nothing is subscribed when no particle systems are
 * found.
 */
using UnityEngine;
using System.Collections;

public class PickaxePowerParticleScript : MonoBehaviour
{
    private ParticleSystem[] particleSystems = new ParticleSystem[0];
    [SerializeField]
    private PickaxePowerController.PowerState[] StateTrigger;
    [SerializeField]
    private PickaxePowerController.PowerStateTransition[] TransitionStateTrigger;
    [SerializeField]
    private AudioClip[] PickaxePowerAudioClips = new AudioClip[0];
    [SerializeField]
    private float DelayAudioInSeconds;
    [SerializeField]
    private float DelayEffectInSeconds;
    [SerializeField]
    private GameObject particleSystemParent;
    [SerializeField]
    private bool FadeGUIOnLowQuality;
    [SerializeField]
    private bool FadeGUIOverload;
    
    void Start()
    {
        if (particleSystemParent == null)
        {
            // With no parent set, this object and its children are searched.
            particleSystemParent = this.gameObject;
        }
        
        // The true argument includes inactive children.
        particleSystems = particleSystemParent.GetComponentsInChildren<ParticleSystem>(true);
        if (particleSystems.Length > 0)
        {
            if (StateTrigger.Length > 0)
            {
                PickaxePowerController.PickaxePowerEvent += CheckPickaxePowerEvent;
                // Applies the current state at once instead of waiting for the next event.
                CheckPickaxePowerEvent(PickaxePowerController.CurrentPowerState);
            }
            else if (TransitionStateTrigger.Length > 0)
            {
                PickaxePowerController.PickaxePowerTransitionEvent += CheckPickaxePowerTransitionEvent;
            }
        }
    }

    void OnDestroy()
    {
        // Removing a handler that was never added leaves the event unchanged, so this runs safely
        // even when Start subscribed nothing.
        if (StateTrigger.Length > 0)
        {
            PickaxePowerController.PickaxePowerEvent -= CheckPickaxePowerEvent;
        }
        else if (TransitionStateTrigger.Length > 0)
        {
            PickaxePowerController.PickaxePowerTransitionEvent -= CheckPickaxePowerTransitionEvent;
        }
    }

    private void CheckPickaxePowerEvent(PickaxePowerController.PowerState powerState)
    {
        if (System.Array.IndexOf(StateTrigger, powerState) != -1)
        {
            TriggerParticleSystem(true);
        }
        else
        {
            TriggerParticleSystem(false);
        }
    }
    
    private void CheckPickaxePowerTransitionEvent(PickaxePowerController.PowerStateTransition powerStateTransition)
    {
        if (System.Array.IndexOf(TransitionStateTrigger, powerStateTransition) != -1)
        {
            TriggerParticleSystem(true);
        }
        else
        {
            // Any transition not listed stops the effect, so it lasts only until the next unlisted
            // transition.
            TriggerParticleSystem(false);
        }
    }

    private void TriggerParticleSystem(bool turnOn)
    {
        // Turning off also drops any turn-on still waiting for its delay.
        if (!turnOn) StopAllCoroutines();
        // Turn-on calls do not cancel each other, so repeated matching events can overlap.
        StartCoroutine(triggerParticleSystem(turnOn));
    }

    private IEnumerator triggerParticleSystem(bool turnOn)
    {
        if (turnOn)
        {
            //Start Fade for Quality Settings
            if (FadeGUIOverload)
            {
                // FadeGUIOverload fades immediately, with no delay and no particles.
                FadeGUIStart();
            }
            else if (GameData.gfxQualitySetting == 0 && FadeGUIOnLowQuality)
            {
                yield return new WaitForSeconds(DelayEffectInSeconds);
                FadeGUIStart();
            }
            else
            {
                for (int i = 0; i < particleSystems.Length; i++)
                {
                    if (!particleSystems[i].isPlaying)
                    {
                        // The wait is inside the loop, so stopped systems start one after another:
                        // three systems with a 0.5 s delay start at 0.5, 1.0 and 1.5 s. Skipping
                        // systems that are already playing keeps repeated state events from
                        // restarting them.
                        yield return new WaitForSeconds(DelayEffectInSeconds);
                        particleSystems[i].Play();
                    }
                }
            }

            // Audio starts only after every particle start, so a turn-off during the staggered
            // starts also cancels the clips.
            for (int i = 0; i < PickaxePowerAudioClips.Length; i++)
            {
                ResourceManager.AudioManager.audioPlay(PickaxePowerAudioClips[i], DelayAudioInSeconds);
            }
        }
        else
        {
            for (int i = 0; i < particleSystems.Length; i++)
            {
                particleSystems[i].Stop();
            }
        }

        yield return null;
    }

    private void FadeGUIStart()
    {
        ResourceManager.FadeGUI.SetColor(Color.white);
        ResourceManager.FadeGUI.FadeInWithHold(0.5f, 0.5f);
    }
}
