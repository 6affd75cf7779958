/*
 * Fills the result popup for a given prize, switching headers, body text and alignment, prize
 * label, button caption and win background. Prizes above 0 get the win layout and any other prize
 * gets the loss layout. Its button runs whatever close action the last Init supplied, and
 * MiniGamesWinLoseHolder passes its own ClosePopup. Because the object is reused, each branch sets
 * every element the other branch changes.
 */
using Assets.Platform.Common;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Platform.MiniGames.WinLosePopup.Scripts
{
    public class MiniGamesWinLosePopup : MonoBehaviour
    {
        [SerializeField] private Text headerText;
        [SerializeField] private Text headerText2;
        [SerializeField] private GameObject prizeText;
        [SerializeField] private Text bodyText;
        [SerializeField] private MiniGamesWinLoseCustomButton button;

        [SerializeField] private GameObject winBg;
        
        private Action onCloseCallback;

        /// <summary>
        /// The body's alignment as laid out, which a loss uses; a win changes it.
        /// </summary>
        private TextAnchor lossBodyAlignment;

        private void Awake()
        {
            // Taken in Awake, before any Init can set UpperCenter; the holder activates the popup
            // before calling Init, which lets Awake run first.
            lossBodyAlignment = bodyText.alignment;
        }

        private void Start()
        {
            button.Click += Button_ClickEventHandler;
        }

        public void Init(Int64 prize, Action onCloseCallBack)
        {
            // A prize of 0 or less shows the loss layout.
            if (prize > 0)
            {
                headerText.text = "YOU'RE A";
                headerText2.text = "WINNER!";
                bodyText.alignment = TextAnchor.UpperCenter;
                bodyText.text = "Collect you prize now!";
                prizeText.SetActive(true);
                prizeText.GetComponent<Text>().text = TextTools.LongToStr(prize, false);
                button.GetComponentInChildren<Text>().text = "Collect";

                winBg.SetActive(true);
            }
            else
            {
                // A loss hides the prize and the win background that an earlier win left on.
                headerText.text = "BETTER LUCK";
                headerText2.text = "NEXT TIME";
                bodyText.alignment = lossBodyAlignment;
                bodyText.text = "CLICK BELOW \n TO TRY AGAIN";
                prizeText.SetActive(false);
                button.GetComponentInChildren<Text>().text = "Back to game";

                winBg.SetActive(false);
            }

            // Set on every Init, so a click uses the newest close action.
            this.onCloseCallback = onCloseCallBack;
        }

        private void Button_ClickEventHandler(object sender, EventArgs e)
        {
            if (this.onCloseCallback != null)
            {
                this.onCloseCallback();
            }
        }

        private void Update()
        {
        }
    }
}
