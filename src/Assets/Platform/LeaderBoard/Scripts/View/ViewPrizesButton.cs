/*
 * Runs the "view prizes" button, which alternates its caption between a contest countdown and a
 * "view prizes" text. The countdown value comes from the leaderboard's default board on each
 * update event, and Update subtracts elapsed time from it in one-second steps. Two separate
 * accumulators are kept: one times the caption swap, the other times the countdown step. The prize
 * table reports its open state through OnPrizeTableOpenedOrClos, which pins the countdown on
 * screen.
 */
using Assets.Platform.SimpleSound.Scripts;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Platform.LeaderBoard.Scripts.View
{
  using Common;
  using WebApi.Core;
  using WebApi.DTO;

  public class ViewPrizesButton : MonoBehaviour
  {
    [SerializeField] private Text timerLabel;
    [SerializeField] private Text timerValue;
    [SerializeField] private Text viewPrizesText;

    private Button button;
    private float secondsLeft;
    private float secondAccumulatedBeforeChangeState;
    private float secondAccumulatedBeforeTimerUpdate;
    private bool isTimerVisible;
    /// <summary>
    /// Set only from outside through OnPrizeTableOpenedOrClos; while true the countdown stays
    /// visible.
    /// </summary>
    private bool isPrizeTableOpened;

    void Start()
    {
      button = GetComponent<Button>();

      LeaderBoard.Instance.OnUpdatedEvent += Instance_OnUpdatedEventHandler;

      Instance_OnUpdatedEventHandler();
    }

    void OnDestroy()
    {
      LeaderBoard.Instance.OnUpdatedEvent -= Instance_OnUpdatedEventHandler;
    }

    private void Instance_OnUpdatedEventHandler()
    {
      if (LeaderBoard.Instance.IsDefaultLeaderBoardAvailable)
      {
        SetTimer(LeaderBoard.Instance.DefaultLeaderBoardContestSecondsLeft);
      }
    }

    // Update is called once per frame
    void Update()
    {
      // The button can be pressed only for a timed board that actually has prizes.
      if (LeaderBoard.Instance.IsDefaultLeaderBoardAvailable && LeaderBoard.Instance.DefaultLeaderBoard.Period != Period.Ever && LeaderBoard.Instance.DefaultLeaderBoard.Prizes.Count > 0)
      {
        button.interactable = true;
      }
      else
      {
        button.interactable = false;
      }

      secondAccumulatedBeforeChangeState += Time.deltaTime;
      secondAccumulatedBeforeTimerUpdate += Time.deltaTime;
      // A negative value means the contest time has run out; the countdown block is then skipped
      // entirely.
      if (secondsLeft >= 0)
      {
        var hours = (int)(secondsLeft / 3600);
        // Long contests swap slower: with 400000 seconds left, hours is 111, above 96, so the
        // caption swaps every 30 seconds instead of every 10.
        int thresholdSeconds = hours > 96 ? 30 : 10;
        if (secondAccumulatedBeforeChangeState > thresholdSeconds)
        {
          secondAccumulatedBeforeChangeState = 0;
          isTimerVisible = !isTimerVisible;
        }

        if(!button.interactable || isPrizeTableOpened)
        {
          isTimerVisible = true;
        }

        // The step accumulator keeps growing while the countdown is hidden, so when it becomes
        // visible again the whole hidden span is subtracted at once and no time is lost.
        if (secondAccumulatedBeforeTimerUpdate > 1f && isTimerVisible)
        {
          secondsLeft -= secondAccumulatedBeforeTimerUpdate;
          secondAccumulatedBeforeTimerUpdate = 0;
          timerValue.text = secondsLeft.SecondsToTime();
        }

        ShowHideTimer(isTimerVisible);
      }
      else if (!viewPrizesText.gameObject.activeSelf)
      {
        ShowHideTimer(false);
      }
    }

    private void ShowHideTimer(bool isVisible)
    {
      timerLabel.gameObject.SetActive(isVisible);
      timerValue.gameObject.SetActive(isVisible);
      viewPrizesText.gameObject.SetActive(!isVisible);
    }

    /// <summary>
    /// Clearing the swap accumulator gives a new value a full display period before the caption
    /// swaps.
    /// </summary>
    private void SetTimer(float secondsLeft)
    {
      secondAccumulatedBeforeChangeState = 0;
      this.secondsLeft = secondsLeft;
      timerValue.text = this.secondsLeft.SecondsToTime();
    }
    

    public void OnPrizeTableOpenedOrClos(bool isOpened)
    {
        isPrizeTableOpened = isOpened;
    }
  }
}
