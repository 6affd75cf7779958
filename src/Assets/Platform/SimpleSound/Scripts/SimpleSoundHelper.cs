using UnityEngine;

namespace Assets.Platform.SimpleSound.Scripts
{

    [RequireComponent(typeof(AudioSource))]
    public class SimpleSoundHelper : Singleton<SimpleSoundHelper>
    {
        [SerializeField]
        AudioClip buttonTap;

        [SerializeField]
        AudioClip tableOpen;

        [SerializeField]
        AudioClip tableClose;

        AudioSource audioSource;

        protected SimpleSoundHelper()
        {
        }

        void Awake()
        {
            // Set in Awake, so a Play call made by another component's Awake or Start, or right
            // after Instance made this helper, finds it. RequireComponent keeps this lookup from
            // coming back empty.
            audioSource = GetComponent<AudioSource>();
        }

        void Start()
        {
        }

        public void PlayButtonTap(float customVolume = 1f)
        {
            // Only values below 1 count as a custom volume, so 0 plays muted; the default 1 or
            // anything higher falls back to the player's SoundVolume.
            audioSource.PlayOneShot(buttonTap, (customVolume < 1f) ? customVolume : Assets.Platform.InGameSettings.Scripts.InGameSettings.Instance.SoundVolume);
        }

        public void PlayTableOpen(float customVolume = 1f)
        {
            audioSource.PlayOneShot(tableOpen, (customVolume < 1f) ? customVolume : Assets.Platform.InGameSettings.Scripts.InGameSettings.Instance.SoundVolume);
        }

        public void PlayTableClose(float customVolume = 1f)
        {
            audioSource.PlayOneShot(tableClose, (customVolume < 1f) ? customVolume : Assets.Platform.InGameSettings.Scripts.InGameSettings.Instance.SoundVolume);
        }

    }
}
