/*
 * Shows the volume slider's value as text, or as a mute icon, and writes it to InGameSettings as a
 * 0 to 1 volume. Each frame, Update compares the slider's text form with the label, so value
 * changes that never reached OnValueChanged are still shown and stored.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Platform.InGameSettings.Scripts.View
{
    [RequireComponent(typeof(Slider))]
    public class SoundVolumeSlider : MonoBehaviour
    {
        [SerializeField]
        private Text txtValue;
        [SerializeField]
        private Image silentImage;

        private Slider slider;

        // Use this for initialization
        void Start()
        {
            slider = GetComponent<Slider>();
        }

        // Update is called once per frame
        void Update()
        {
            if (slider)
            {
                if (slider.value.ToString() != txtValue.text)
                {
                    OnValueChanged();
                }
            }
        }

        public void OnValueChanged()
        {
            if (txtValue != null && slider != null)
            {
                txtValue.text = slider.value.ToString();
                InGameSettings.Instance.SoundVolume = slider.value / 100f;

                // Below 1 on the 0 to 100 scale, for example 0.5, the mute icon is shown instead
                // of the number.
                if (slider.value < 1)
                {
                    txtValue.gameObject.SetActive(false);
                    silentImage.gameObject.SetActive(true);
                }
                else
                {
                    txtValue.gameObject.SetActive(true);
                    silentImage.gameObject.SetActive(false);
                }
            }
        }
    }
}
