/*
 * Plays game sound effects through the AudioSource this component requires. A sound can play at
 * once, after a coroutine delay, or as repeats spaced a tenth of a second apart. Clips come from
 * ResourceManager.audioClips by label or from the caller; the runic sounds are loaded from
 * Resources on first use and kept. The play methods check GameData.audioEnabled when a sound is
 * about to start. A separate pair of filters is switched on and off for the ocean sound.
 */
using UnityEngine;
using System.Collections;
using static ResourceManager;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(AudioSource))]
public class AudioManager : MonoBehaviour
{
    #region Variables
    [SerializeField]
    private AudioLowPassFilter PrimaryAudioLowPassFilter;
    [SerializeField]
    private AudioDistortionFilter PrimaryAudioDistortFilter;
    private AudioSource mainGameAudioSource;
    private AudioClip RunicAdd;
    private AudioClip[] RunicRemove = new AudioClip[0];

    #endregion

    #region Functions
    private void Start()
    {
        // Filter settings are fixed here; SetOceanAudioStatus only turns the filters on or off.
        PrimaryAudioDistortFilter.distortionLevel = 0.7f;
        PrimaryAudioLowPassFilter.cutoffFrequency = 1000;
        PrimaryAudioLowPassFilter.lowpassResonanceQ = 1.5f;
    }
    public void Play(AudioLabel aSelection)
    {
        if (GameData.audioEnabled)
        {
            // The AudioSource is looked up on first use and then cached; RequireComponent has
            // Unity keep one on this object.
            if (mainGameAudioSource==null)
            {
                mainGameAudioSource = this.GetComponent<AudioSource>();
            }

            mainGameAudioSource.PlayOneShot(ResourceManager.audioClips[aSelection]);
        }
    }

    public void Play(AudioLabel aSelection,float delay)
    {
        // The audio setting is checked when the delay ends, not when this is called.
        StartCoroutine(audioPlayDelay(aSelection, delay));
    }

    public void audioPlay(AudioClip aClip, int iteration=1)
    {
        if (GameData.audioEnabled)
        {
            float iterationTime = 0f;
            if (iteration == 1)
            {
                this.GetComponent<AudioSource>().PlayOneShot(aClip);
            }
            else
            {
                // Each repeat is its own coroutine, and the delay is increased before it is
                // passed, so iteration 3 plays at 0.1, 0.2 and 0.3 seconds and nothing plays at
                // once; an iteration of 0 or less plays nothing.
                for (int i = 0; i < iteration; i++)
                {
                    StartCoroutine(audioPlayDelay(aClip, iterationTime += 0.1f));
                }
            }
        }
    }

    /// <summary>
    /// An int second argument selects the repeat overload above, a float one selects this delayed
    /// one.
    /// </summary>
    public void audioPlay(AudioClip aClip, float delaySeconds)
    {
        if (GameData.audioEnabled)
        {
            StartCoroutine(audioPlayDelay(aClip, delaySeconds));
        }
    }

    public void SetOceanAudioStatus(bool status)
    {
        if (PrimaryAudioDistortFilter!=null)
            PrimaryAudioDistortFilter.enabled = status;

        if(PrimaryAudioLowPassFilter!=null)
            PrimaryAudioLowPassFilter.enabled = status;
    }
    #endregion

    #region Coroutines
    IEnumerator audioPlayDelay(AudioClip aClip, float delayseconds)
    {
        yield return new WaitForSeconds(delayseconds);
        this.audioPlay(aClip);
    }
    IEnumerator audioPlayDelay(AudioLabel aSelection, float delayseconds)
    {
        yield return new WaitForSeconds(delayseconds);
        Play(aSelection);
    }
    #endregion
    #region Runic Audio
    public void PlayRunicRemove()
    {
        // The three clips load on the first call only; Random.Range with int bounds excludes the
        // upper bound, so index 0, 1 or 2 is picked.
        if (RunicRemove.Length == 0)
        {
            RunicRemove = new AudioClip[3];
            RunicRemove[0] = Resources.Load("Audio/PrestigeAndRunic/RunicRemove1") as AudioClip;
            RunicRemove[1] = Resources.Load("Audio/PrestigeAndRunic/RunicRemove2") as AudioClip;
            RunicRemove[2] = Resources.Load("Audio/PrestigeAndRunic/RunicRemove3") as AudioClip;
        }
        ResourceManager.AudioManager.audioPlay(RunicRemove[UnityEngine.Random.Range(0, RunicRemove.Length)]);
    }

    public void PlayRunicAdd()
    {
        if(RunicAdd==null)
            RunicAdd = Resources.Load("Audio/PrestigeAndRunic/RunicPopupAdd") as AudioClip;
        ResourceManager.AudioManager.audioPlay(RunicAdd);
    }
    #endregion
}
