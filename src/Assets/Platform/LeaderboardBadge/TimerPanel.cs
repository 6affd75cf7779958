/*
 * Shows a countdown that steps down by elapsed time, updating every second, or every 30 seconds
 * when more than 96 hours remain; SetTimer loads a new value and displays it at once.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using Assets.Platform.Common;

namespace Assets.Platform.LeaderboardBadge
{
  public class TimerPanel : MonoBehaviour
  {
    [SerializeField] private Text label;
    [SerializeField] private Text value;
    private float secondsLeft;
    private float secondAccumulatedBeforeUpdate;

    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {
      secondAccumulatedBeforeUpdate += Time.deltaTime;
      if (secondsLeft >= 0)
      {
        var hours = (int)(secondsLeft / 3600);
        int thresholdSeconds = hours > 96 ? 30 : 1;
        // The text is written before subtracting, so the shown value is the one from the start of
        // the elapsed span; near zero the step runs each frame.
        if (secondAccumulatedBeforeUpdate > thresholdSeconds || Math.Abs(secondsLeft) < 0.01f)
        {
          this.value.text = secondsLeft.SecondsToTime();
          secondsLeft -= secondAccumulatedBeforeUpdate;
          secondAccumulatedBeforeUpdate = 0;
        }
      }
    }

    public void SetTimer(int secondsLeft)
    {
      secondAccumulatedBeforeUpdate = 0;
      this.secondsLeft = secondsLeft;
      this.value.text = this.secondsLeft.SecondsToTime();
    }

  }
}
