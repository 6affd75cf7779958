using UnityEngine;

/// <summary>
/// Plays the object's sounds through its AudioSource. It holds the object's current sound, which
/// the object's own scripts change as it is hit, and plays it when a coin collides with the object.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class ObjectCollideAndSound : MonoBehaviour
{
    /// <summary>
    /// The sound the object starts with and goes back to on Reset; without a clip here the
    /// AudioSource's own clip and volume are used.
    /// </summary>
    [SerializeField]
    private SmartAudio m_audio;

    private AudioSource audioSource;
    private SmartAudio defaultAudio;
    private SmartAudio currentAudio;
    private bool isAudioSet;
    private bool isMandatoryPlaying;
    private bool isCollided;

    /// <summary>
    /// True while a sound played as mandatory is still sounding.
    /// </summary>
    public bool IsPlayingMandatorySound
    {
        get { return isMandatoryPlaying && Source.isPlaying; }
    }

    private AudioSource Source
    {
        get
        {
            if (audioSource == null)
            {
                audioSource = GetComponent<AudioSource>();
            }
            return audioSource;
        }
    }

    private SmartAudio DefaultAudio
    {
        get
        {
            if (defaultAudio == null)
            {
                defaultAudio = m_audio != null && m_audio.clip != null
                    ? m_audio
                    : new SmartAudio { clip = Source.clip, volume = Source.volume };
            }
            return defaultAudio;
        }
    }

    #region Unity callbacks

    private void Awake()
    {
        // Takes the starting sound now, before any play changes the source's clip.
        defaultAudio = DefaultAudio;
    }

    /// <summary>
    /// Only marks the hit: the object's other scripts get the same contact and may change the
    /// sound in it, so the sound is played in LateUpdate, after all of them ran.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        isCollided = true;
    }

    private void LateUpdate()
    {
        if (isCollided)
        {
            isCollided = false;
            PlayAudio(null, false);
        }
    }

    #endregion

    /// <summary>
    /// Makes the sound the one played on the next hit or PlayAudio without a sound; null means
    /// none.
    /// </summary>
    public void SetAudio(SmartAudio audio)
    {
        currentAudio = audio;
        isAudioSet = true;
    }

    /// <summary>
    /// Plays the sound, or the current one when it is null, replacing what the source plays. A
    /// mandatory sound is not cut by a later non-mandatory one, which is skipped while it sounds;
    /// hits play non-mandatory.
    /// </summary>
    public void PlayAudio(SmartAudio audio = null, bool isMandatory = true)
    {
        if (audio == null)
        {
            audio = isAudioSet ? currentAudio : DefaultAudio;
        }
        if (audio == null || audio.clip == null || (!isMandatory && IsPlayingMandatorySound))
        {
            return;
        }

        Source.clip = audio.clip;
        Source.volume = audio.volume;
        Source.Play();
        isMandatoryPlaying = isMandatory;
    }

    /// <summary>
    /// Stops the sound playing and goes back to the sound the object started with.
    /// </summary>
    public void Reset()
    {
        StopAudio();
        currentAudio = null;
        isAudioSet = false;
    }

    public void StopAudio()
    {
        Source.Stop();
        isMandatoryPlaying = false;
    }

    public void PauseAudio()
    {
        Source.Pause();
    }

    public void ResumeAudio()
    {
        Source.UnPause();
    }
}
