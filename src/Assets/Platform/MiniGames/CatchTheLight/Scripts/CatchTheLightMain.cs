/*
 * Runs one Catch the Light session as a three-state machine driven only by stop-button clicks:
 * Idle until the first press, Started while the player tries to catch, Finished once the result
 * popup is shown. Each press while Started asks the lamp row whether the winning lamp is lit. It
 * then moves the prize ladder up on a hit or down on a miss, and passes the ladder's next speed
 * back to the lamp row. Enabling the component resets both rows, the labels and the round count,
 * so each activation starts a fresh game. The game ends at the top prize or when misses run out,
 * and listeners hear of it through Finished only after the popup closes.
 */
using Assets.Platform.Common;
using Assets.Platform.WebApi.Core;
using Assets.Platform.WebApi.DTO.MiniGames;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Platform.MiniGames.CatchTheLight.Scripts
{
    public class CatchTheLightMain : Singleton<CatchTheLightMain>
    {
        [SerializeField] private LampsStreak lampsStreak;
        [SerializeField] private StopCustomButton stopButton;
        [SerializeField] private PrizesStreak prizesStreak;
        [SerializeField] private Text roundsLabel;
        [SerializeField] private Text totalPrizeLabel;
        [SerializeField] private Text totalPrizeTextLabel;
        [SerializeField] private TextWithGlow stopButtonLabel;

        private long totalPrize;
        /// <summary>
        /// Misses left: only a miss spends a round, a catch never does.
        /// </summary>
        private int roundsLeft;

        private FortuneHallState fortuneHallState;
        
        /// <summary>
        /// Starts with an empty handler so raising it needs no null check.
        /// </summary>
        public event EventHandler<FortuneHallFinishedEventArgs> Finished =
            delegate{};

        private void Start()
        {
            stopButton.Click += StopButton_ClickEventHandler;
        }

        private void OnEnable()
        {
            prizesStreak.Init();
            lampsStreak.Init();

            totalPrizeTextLabel.text = "TOTAL PRIZE";
            stopButtonLabel.text = "START";

            totalPrize = 0;
            // With the shown Config this is 4, so the fourth miss ends the game.
            roundsLeft = Config.DefaultRaundsCount;
            
            UpdateTextLabels();

            fortuneHallState = FortuneHallState.Idle;
        }

        private void StopButton_ClickEventHandler(object sender, EventArgs e)
        {
            if (fortuneHallState == FortuneHallState.Idle)
            {
                fortuneHallState = FortuneHallState.Started;
                stopButtonLabel.text = "STOP";

                lampsStreak.StartRolling();
                // StartRolling resets the speed to 1 and clears the minimum speed, so SetSpeed
                // must come after it; the first speed set here becomes the minimum that later
                // speed factors compare against.
                lampsStreak.SetSpeed(prizesStreak.CurrentSpeed);
            }
            else if (fortuneHallState == FortuneHallState.Started)
            {
                if (roundsLeft > 0)
                {
                    // Returns false while the lamps are paused, including the one-second pause
                    // after a catch, so a press during that pause counts as a miss.
                    Boolean isLightCaught = lampsStreak.CatchTheLight();

                    Debug.Log("Try catchTheLight! result=" + isLightCaught);
                
                    Int64 prizeValue = 0;
                    if (isLightCaught)
                    {
                        prizeValue = prizesStreak.IncAndGetPrize();
                        // No next bar means the top bar was just reached, which wins the game.
                        if (!prizesStreak.IsNextPrizeAvailable())
                        {
                            // Game Win!
                            Debug.Log(ExtHelpers.ToColorWhite("YOU WIN!"));
                            lampsStreak.StopRolling();
                            fortuneHallState = FortuneHallState.Finished;

                            Singleton<PlatformMain>.Instance.
                                ShowMiniGameWinLosePopup(prizeValue, 
                                                        () => {
                                                            // Raised from the popup's close callback, so
                                                            // Finished fires only once the player dismisses the
                                                            // popup.
                                                            Finished(this, new FortuneHallFinishedEventArgs{Prize = prizeValue});
                                                        });
                        }
                    }
                    else
                    {
                        prizeValue = prizesStreak.DecAndGetPrize();
                        roundsLeft--;
                        // Example: with 4 rounds, the fourth miss brings this to 0 and ends the
                        // game with whatever bar the ladder has dropped to, possibly none and so a
                        // prize of 0.
                        if (roundsLeft <= 0)
                        {
                            // Game Lose :(
                            if (prizeValue > 0)
                            {
                                Debug.Log(ExtHelpers.ToColorWhite("YOU WIN ONLY: " + prizeValue));
                            }
                            else
                            {
                                Debug.Log(ExtHelpers.ToColorWhite("YOU LOSE!"));
                            }
                            lampsStreak.StopRolling();
                            roundsLeft = 0;
                        
                            fortuneHallState = FortuneHallState.Finished;

                            Singleton<PlatformMain>.Instance.
                                ShowMiniGameWinLosePopup(prizeValue, 
                                    () => {
                                        Finished(this, new FortuneHallFinishedEventArgs{Prize = prizeValue});
                                    });
                        }
                    }

                    // Replaced, not summed: the label shows the amount of the bar now reached, for
                    // example 20000 after two catches and then 10000 after a miss.
                    totalPrize = prizeValue;
                    UpdateTextLabels();
                    // The lamp speed follows the next bar to climb to, so lamps speed up after a
                    // catch and slow down after a miss.
                    lampsStreak.SetSpeed(prizesStreak.CurrentSpeed);
                }
                else
                {
                    Debug.Log(ExtHelpers.ToColorRed("YOU DON'T HAVE ANY ROUNDS!!!!"));
                }
            }
            else
            {
                Debug.Log("Game already finished! this.fortuneHallState=" + fortuneHallState);
            }
        }

        private void UpdateTextLabels()
        {
            roundsLabel.text = roundsLeft.ToString();
            totalPrizeLabel.text = TextTools.LongToStr(totalPrize, false);
        }
    }

    /// <summary>
    /// Carries the final prize to Finished listeners; it is 0 when the game ended with no bar
    /// reached.
    /// </summary>
    public class FortuneHallFinishedEventArgs : EventArgs
    {
        public Int64 Prize;
    }
}
