using UnityEngine;
using UnityEngine.UI;

namespace Assets.Platform.Common
{
    /// <summary>
    /// A label drawn twice, the glow behind the text; setting text sets both.
    /// </summary>
    public class TextWithGlow : MonoBehaviour
    {
        [SerializeField] private Text label;
        [SerializeField] private Text glow;

        public string text
        {
            get { return label.text; }
            set
            {
                label.text = value;
                if (glow != null)
                {
                    glow.text = value;
                }
            }
        }
    }
}
