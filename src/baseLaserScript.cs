using UnityEngine;

/// <summary>
/// One beam of the laser pickaxe: shown and humming while started, with a texture per power level
/// and a pitch that rises toward its maximum while it fires.
/// </summary>
public class baseLaserScript : MonoBehaviour
{
    // Which beam group a laser belongs to, and whether it is firing.
    public enum LaserType
    {
        Primary,
        Secondary,
        Tertiary
    }

    public enum State
    {
        Start,
        End
    }

    public LaserType currentLaserType;

    [SerializeField]
    private Renderer laserRenderer;
    [SerializeField]
    private AudioSource laserAudio;

    private State currentState = State.End;
    private float maxSoundPitch = 1f;
    private float soundPitch = 1f;

    void Awake()
    {
        findParts();
        laserRenderer.enabled = currentState == State.Start;
    }

    // The beams sit under an inactive parent at first, so calls can arrive before Awake.
    private void findParts()
    {
        if (laserRenderer == null) laserRenderer = GetComponent<Renderer>();
        if (laserAudio == null) laserAudio = GetComponent<AudioSource>();
    }

    void Update()
    {
        // The hum climbs one pitch unit a second up to the maximum while the beam is on.
        if (currentState == State.Start && soundPitch < maxSoundPitch)
        {
            SetSoundPitch(Mathf.Min(maxSoundPitch, soundPitch + Time.deltaTime));
        }
    }

    public void SetState(State newState)
    {
        if (newState == currentState) return;
        currentState = newState;
        findParts();
        bool on = newState == State.Start;
        laserRenderer.enabled = on;
        if (on)
            laserAudio.Play();
        else
            laserAudio.Stop();
    }

    public void SetLaserTexture(Texture laserTexture)
    {
        findParts();
        laserRenderer.material.mainTexture = laserTexture;
    }

    public void SetMaxSoundPitch(float pitch)
    {
        maxSoundPitch = pitch;
        if (soundPitch > pitch) SetSoundPitch(pitch);
    }

    public void SetSoundPitch(float pitch)
    {
        soundPitch = pitch;
        findParts();
        laserAudio.pitch = pitch;
    }
}
