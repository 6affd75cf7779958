/*
 * Drives the leaderboard top-list panel: it fills an infinite scroll list from the leaderboard's
 * default board and slides the panel in and out. Start subscribes to the leaderboard's update
 * event and runs the handler once, so the panel shows current data even if no update arrives
 * later. Each update reloads the list rows, title, description and current-user row, then resizes
 * the scroll area depending on whether the board has a bottom panel. OnShowHide toggles between an
 * open and closed slide, with the close path deactivating the object when its tween finishes.
 */
using Assets.Platform.Common;
using Assets.Platform.SimpleSound.Scripts;
using Assets.Platform.WebApi.Core;
using Assets.Platform.WebApi.DTO;

namespace Assets.Platform.LeaderBoard.Scripts.View
{
  using OneP.InfinityScrollView;
  using UnityEngine;
  using UnityEngine.UI;

  public class TopListView : MonoBehaviour
  {
    [SerializeField] private InfinityScrollView infinityScrollView;
    [SerializeField] private LeaderboardScoreItemView currentUserScorePanel;
    [SerializeField] private Text titleText;
    [SerializeField] private Text descriptionText;
    [SerializeField] private GameObject bottomPanel;
    private bool isOpened;
    private bool isInfinityScrollViewSetuped;

    private LeaderboardViewModel currentLeaderBoard;

    /// <summary>
    /// Calling the handler right after subscribing covers data that was loaded before this view
    /// existed.
    /// </summary>
    void Start()
    {
      LeaderBoard.Instance.OnUpdatedEvent += Instance_OnUpdatedEventHandler;

      Instance_OnUpdatedEventHandler();
    }

    /// <summary>
    /// Unsubscribing here keeps the leaderboard singleton from invoking a handler on a destroyed
    /// view.
    /// </summary>
    void OnDestroy()
    {
      LeaderBoard.Instance.OnUpdatedEvent -= Instance_OnUpdatedEventHandler;
    }

    /// <summary>
    /// Does nothing until a default board exists, so early update events before data arrives are
    /// ignored.
    /// </summary>
    private void Instance_OnUpdatedEventHandler()
    {
      if (LeaderBoard.Instance.DefaultLeaderBoard != null)
      {
        if (currentLeaderBoard != null)
        {
          // A different board id means the rows belong to another contest, so the list scroll
          // position is reset to the top instead of keeping the old offset.
          if(currentLeaderBoard.Id!=LeaderBoard.Instance.DefaultLeaderBoard.Id)
          {
            isInfinityScrollViewSetuped = false;
            infinityScrollView.content.anchoredPosition = Vector2.zero;
            Debug.Log("Re-setup current leaderboard list...".ToColorGreen());
          }
        }

        currentLeaderBoard = LeaderBoard.Instance.DefaultLeaderBoard;

        var scoreCount = currentLeaderBoard.Scores.Count;
        // With zero scores the list is not set up again, so the previous rows, if any, stay on
        // screen while the error is logged.
        if (scoreCount > 0)
        {
          infinityScrollView.Setup(scoreCount, true);
          infinityScrollView.InternalReload(true);
        }
        else
        {
          Debug.LogError("DefaultLeaderBoard is empty!!!");
        }

        titleText.text = currentLeaderBoard.Title;
        descriptionText.text = currentLeaderBoard.Description;
        currentUserScorePanel.UpdateFromScoreDTO(LeaderBoard.Instance.DefaultLeaderBoardCurrentUserScores);

        // Horizontal offsets of minus and plus half the width are set in both branches; the two
        // layouts differ only in the bottom edge.
        var infinityRect = infinityScrollView.GetComponent<RectTransform>();
        var halfWidth = infinityRect.GetWidth() / 2;
        // Timed boards (any period other than Ever) show the bottom panel, so the list's bottom
        // edge is raised by 220 to sit above it; Ever boards hide it and let the list reach the
        // bottom.
        if (currentLeaderBoard.Period != Period.Ever)
        {
          bottomPanel.SetActive(true);
          infinityRect.offsetMin = new Vector2(-halfWidth, 220);
          infinityRect.offsetMax = new Vector2(halfWidth, -388);
        }
        else
        {
          bottomPanel.SetActive(false);
          infinityRect.offsetMin = new Vector2(-halfWidth, 0);
          infinityRect.offsetMax = new Vector2(halfWidth, -388);
        }
      }
    }

    public void OnCloseButtonPress()
    {
      Singleton<SimpleSoundHelper>.Instance.PlayButtonTap();
      OnShowHide();
    }

    /// <summary>
    /// Cancelling first stops a half-finished slide, so pressing repeatedly restarts from the
    /// current position rather than stacking two tweens.
    /// </summary>
    public void OnShowHide()
    {
      LeanTween.cancel(gameObject);
      if (!isOpened)
      {
        Singleton<SimpleSoundHelper>.Instance.PlayTableOpen();
        LeanTween.moveLocalY(gameObject, 0, 0.5f).setEase(LeanTweenType.easeOutBack)
          .setOnComplete(() => { Debug.Log("LB TOP list opened..."); });
      }
      else
      {
        Singleton<SimpleSoundHelper>.Instance.PlayTableClose();
        // Closing moves the panel down by its own height so it ends fully below its open position
        // at local y 0.
        LeanTween.moveLocalY(gameObject, -GetComponent<RectTransform>().GetHeight(), 0.5f).setEase(LeanTweenType.easeInBack)
          .setOnComplete(() =>
          {
            Debug.Log("LB TOP list closed...");
            gameObject.SetActive(false);
          });
      }

      // The flag flips as soon as the tween starts, not when it finishes, so a second press
      // mid-animation reverses direction.
      isOpened = !isOpened;
    }
  }


}
