/*
 * Shows ON or OFF beside a slider when its value changes: ON only at 1 or above, so 0.99 reads
 * OFF. The Slider is looked up on the first call and kept.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Platform.InGameSettings.Scripts.View
{
    [RequireComponent(typeof(Slider))]
    public class OnOffSwitcher : MonoBehaviour
    {
        [SerializeField]
        private Text label;

        private Slider slider;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void OnValueChanged()
        {
            if (slider == null)
            {
                slider = GetComponent<Slider>();
            }

            if (slider.value < 1)
            {
                label.text = "OFF";
            }
            else
            {
                label.text = "ON";
            }
        }
    }
}
