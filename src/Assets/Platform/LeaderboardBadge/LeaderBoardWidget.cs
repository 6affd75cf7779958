/*
 * Runs the small leaderboard badge that shows either a connect-to-Facebook prompt or, once logged
 * in, the player's place and a contest timer. The leaderboard, Facebook and sound singletons are
 * cached in Awake, and OnEnable/OnDisable add and remove the handlers for login, logout and
 * leaderboard updates. All these events, plus a periodic swap between the place and timer panels
 * in Update, end in UpdateWingetContent, which picks the visible panel and refreshes the place
 * number. When the place number changes after a first known value, the content bobs up, switches
 * to the place panel at the top, and drops back.
 */
using System;
using System.Linq.Expressions;
using Assets.Platform.Facebook.Scripts;
using Assets.Platform.SimpleSound.Scripts;
using Facebook.Unity;
using UnityEngine;

using Assets.Platform.WebApi.Core;
using Assets.Platform.WebApi.DTO;
using OneP.InfinityScrollView;
using Assets.Platform.Common;

namespace Assets.Platform.LeaderboardBadge
{
  public class LeaderBoardWidget : MonoBehaviour
  {
    [SerializeField] private GameObject widgetContent;
    [SerializeField] private YouPlacePanel youPlacePanel;
    [SerializeField] private UnityEngine.UI.Button youPlaceButton;
    [SerializeField] private TimerPanel timeLeftPanel;
    [SerializeField] private GameObject connectToFBPanel;
    [SerializeField] private UnityEngine.UI.Button connectToFBButton;
    /// <summary>
    /// Starts at 0, which UpdateWingetContent treats as "no earlier position", so the first value
    /// is set without animation.
    /// </summary>
    private int currentPosition;
    private EWidgetState widgetState = EWidgetState.place;
    /// <summary>
    /// Taken in Start and used as the rest height for the bob animation, which moves relative to
    /// it.
    /// </summary>
    private Vector3 widgetDefaultLocalPosition;
    private FaceBook facebook;
    private SimpleSoundHelper soundHelper;
    private Assets.Platform.LeaderBoard.Scripts.LeaderBoard leaderboard;
    /// <summary>
    /// Reset to 0 while logged out or without a board, so swapping restarts from a full period
    /// after logging in.
    /// </summary>
    private float secondAccumulatedBeforeUpdate;

    void Awake()
    {
      leaderboard = Assets.Platform.LeaderBoard.Scripts.LeaderBoard.Instance;
      soundHelper = SimpleSoundHelper.Instance;
      facebook = FaceBook.Instance;
    }

    void Start()
    {
      widgetDefaultLocalPosition = widgetContent.transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
      if (this.leaderboard.IsDefaultLeaderBoardAvailable && this.facebook.IsLoggedIn)
      {
        secondAccumulatedBeforeUpdate += Time.deltaTime;

        var secondsLeft = leaderboard.DefaultLeaderBoardContestSecondsLeft;
        if (secondsLeft >= 0)
        {
          // Same thresholds as the prize button: more than 96 hours left gives a 30-second swap,
          // otherwise 10 seconds.
          var hours = (int)(secondsLeft / 3600);
          int thresholdSeconds = hours > 96 ? 30 : 10;
          if (secondAccumulatedBeforeUpdate > thresholdSeconds)
          {
            secondAccumulatedBeforeUpdate = 0;
            widgetState = widgetState == EWidgetState.place ? EWidgetState.timer : EWidgetState.place;
            UpdateWingetContent();
          }
        }
      }
      else
      {
        secondAccumulatedBeforeUpdate = 0;
      }
    }

    /// <summary>
    /// The connect prompt is shown by default and replaced right away if already logged in.
    /// </summary>
    private void OnEnable()
    {
      youPlacePanel.gameObject.SetActive(false);
      timeLeftPanel.gameObject.SetActive(false);
      connectToFBPanel.SetActive(true);

      facebook.OnLoginSuccessEvent += Instance_OnFaceBookLoginSuccessEventHandler;
      facebook.OnLogoutSuccessEvent += Instance_OnFaceBookLogoutSuccessEventHandler;

      leaderboard.OnUpdatedEvent += Instance_OnUpdatedEventHandler;

      if (facebook.IsLoggedIn)
      {
        UpdateWingetContent();
      }

    }

    private void OnDisable()
    {
      facebook.OnLoginSuccessEvent -= Instance_OnFaceBookLoginSuccessEventHandler;
      facebook.OnLogoutSuccessEvent -= Instance_OnFaceBookLogoutSuccessEventHandler;

      leaderboard.OnUpdatedEvent -= Instance_OnUpdatedEventHandler;

    }

    private void Instance_OnUpdatedEventHandler()
    {
      if (this.leaderboard.IsDefaultLeaderBoardAvailable)
      {
        UpdateWingetContent();
      }
    }

    /// <summary>
    /// Rises 100 units in 0.5 seconds, runs the given action at the top so the content change
    /// happens out of the rest position, then returns in another 0.5 seconds.
    /// </summary>
    private void ChangeWidgetContentAnimatelyUpDown(Action onUpStateAction)
    {
      LeanTween.moveLocalY(widgetContent.gameObject,
        widgetDefaultLocalPosition.y + 100f, 0.5f).setOnComplete(() =>
      {
        if (onUpStateAction != null)
        {
          onUpStateAction();
        }

        LeanTween.moveLocalY(widgetContent.gameObject,
          widgetDefaultLocalPosition.y, 0.5f);
      });
    }

    /// <summary>
    /// Disables both buttons while the watched element is shown and enables them again when it
    /// hides.
    /// </summary>
    private void Instance_OnStateChangedEventHandler(bool isShown)
    {
      if (isShown)
      {
        youPlaceButton.interactable = false;
        connectToFBButton.interactable = false;
      }
      else
      {
        youPlaceButton.interactable = true;
        connectToFBButton.interactable = true;
      }
    }

    public void ConnectToFacebookButtonClick()
    {
      soundHelper.PlayButtonTap();

      facebook.ShowConnectToFaceBookPopup();
    }

    private void Instance_OnFaceBookLoginSuccessEventHandler(AccessToken accessToken)
    {
      UpdateWingetContent();
    }

    private void Instance_OnFaceBookLogoutSuccessEventHandler()
    {
      UpdateWingetContent();
    }

    private void UpdateWingetContent()
    {
      Debug.Log($"UpdateWingetContent IsLoggedIn={facebook.IsLoggedIn} LB={this.leaderboard.IsDefaultLeaderBoardAvailable}".ToColorWhite());
      if (facebook.IsLoggedIn)
      {
        if (this.leaderboard.IsDefaultLeaderBoardAvailable)
        {
          widgetContent.SetActive(true);

          var leaderboardInfo = leaderboard.DefaultLeaderBoard;
          // Boards with period Ever have no timer, so they always show the place panel whatever
          // the swap state is.
          if (leaderboardInfo.Period == Period.Ever || widgetState == EWidgetState.place)
          {
            // The isActiveAndEnabled checks switch panels only on a real change, so the timer is
            // not restarted on every leaderboard update.
            if (!youPlacePanel.isActiveAndEnabled)
            {
              youPlacePanel.gameObject.SetActive(true);
              timeLeftPanel.gameObject.SetActive(false);
              connectToFBPanel.SetActive(false);
            }
          }
          else
          {
            if (!timeLeftPanel.isActiveAndEnabled)
            {
              youPlacePanel.gameObject.SetActive(false);
              timeLeftPanel.gameObject.SetActive(true);
              connectToFBPanel.SetActive(false);

              // The timer runs on its own from here; the fractional part of the seconds is
              // dropped.
              timeLeftPanel.SetTimer((int)leaderboard.DefaultLeaderBoardContestSecondsLeft);
            }
          }

          var newPosition = leaderboardInfo.UserScore.Position;
          Debug.Log($"<color=yellow>UpdateWingetContent: this.currentPosition={this.currentPosition} newPosition={newPosition}</color>");

          // Example: a known place 5 becoming 3 runs the bob and resets the swap state to place; 0
          // becoming 3 or 3 staying 3 only sets the number.
          if (this.currentPosition > 0 && this.currentPosition != newPosition)
          {
            ChangeWidgetContentAnimatelyUpDown(() =>
            {
              youPlacePanel.gameObject.SetActive(true);
              timeLeftPanel.gameObject.SetActive(false);
              connectToFBPanel.SetActive(false);

              youPlacePanel.SetLevel(newPosition);
              widgetState = EWidgetState.place;
            });

            this.currentPosition = newPosition;
          }
          else
          {
            youPlacePanel.SetLevel(newPosition);
            this.currentPosition = newPosition;
          }
        }
        else
        {
          widgetContent.SetActive(false);
        }
      }
      else
      {
        connectToFBPanel.SetActive(true);

        youPlacePanel.gameObject.SetActive(false);
        timeLeftPanel.gameObject.SetActive(false);
      }
    }

    /// <summary>
    /// Logged-out presses go to the connect flow instead of opening the top list.
    /// </summary>
    public void OnLeaderBoardPress()
    {
      if (facebook.IsLoggedIn)
      {
        soundHelper.PlayButtonTap();
        this.leaderboard.ShowTopListPopup();
      }
      else
      {
        ConnectToFacebookButtonClick();
      }
    }
  }

}
