/*
 * At start, if the screen DPI exceeds ThresholdDpi, switches the sibling CanvasScaler to constant
 * pixel size with RetinaScale as its factor, and can also turn off the canvas's pixel-perfect
 * mode.
 */
#region

using UnityEngine;
using UnityEngine.UI;

#endregion

namespace SRF.UI
{
    /// <summary>
    ///     Apply a multiplier to a canvas scaler for big high-dpi screens like iOS retina displays
    /// </summary>
    [RequireComponent(typeof(CanvasScaler))]
    [AddComponentMenu("SRF/UI/Retina Scaler")]
    public class SRRetinaScaler : SRMonoBehaviour
    {
        [SerializeField]
        private bool _disablePixelPerfect;

        [SerializeField]
        private float _retinaScale = 2f;

        [SerializeField]
        private int _thresholdDpi = 250;

        public int ThresholdDpi
        {
            get { return _thresholdDpi; }
        }

        public float RetinaScale
        {
            get { return _retinaScale; }
        }

        private void Start()
        {
            float currentDpi = Screen.dpi;
            // Screen.dpi is 0 when Unity cannot determine it, so the scaler is left unchanged.
            if (currentDpi <= 0)
            {
                return;
            }

            // The test is strict: 326 dpi is above 250 and gives a scale factor of 2, while
            // exactly 250 leaves the scaler unchanged.
            if (currentDpi > ThresholdDpi)
            {
                var scaler = GetComponent<CanvasScaler>();
                scaler.uiScaleMode = CanvasScaler.ScaleMode.ConstantPixelSize;
                scaler.scaleFactor = RetinaScale;
                if (_disablePixelPerfect)
                {
                    GetComponent<Canvas>().pixelPerfect = false;
                }
            }
        }
    }
}
