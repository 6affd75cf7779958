/*
 * Animates the game logo with looping alpha fades on two light layers and the logo text, started
 * once when the object starts.
 */
using UnityEngine;

namespace Assets.Platform.MiniGames.CatchTheLight.Scripts
{
    public class GameLogo : MonoBehaviour
    {
        [SerializeField] private GameObject logo_bg;
        [SerializeField] private GameObject lights_1;
        [SerializeField] private GameObject lights_2;
        [SerializeField] private GameObject logo_text;

        // Use this for initialization
        void Start ()
        {
            // Both light layers are zeroed first so their ping-pong fades begin from invisible.
            reset();
            play();
        }
	
        // Update is called once per frame
        void Update () {
		
        }

        void reset()
        {
            // Reset alphas
            LeanTween.alpha(lights_1.GetComponent<RectTransform>(), 0f, 0f);
            LeanTween.alpha(lights_2.GetComponent<RectTransform>(), 0f, 0f);
        }

        void play()
        {
            LeanTween.alpha(lights_1.GetComponent<RectTransform>(), 1f, 0.6f).setLoopPingPong();
            // The 0.6 s delay equals the fade time, so this layer lags by half a cycle and the two
            // light layers alternate.
            LeanTween.alpha(lights_2.GetComponent<RectTransform>(), 1f, 0.6f).setDelay(0.6f).setLoopPingPong();
            LeanTween.alpha(logo_text.GetComponent<RectTransform>(), 0.8f, 1f).setLoopPingPong();
        }
    }
}
