/*
 * In dev mode, a click spawns a ball at the clicked world position with the current bet, under the
 * same checks as the drop button.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DebugCoinThrow : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private BallGenerator m_ballGenerator;

    [SerializeField]
    private Camera mainCam;

    private MatchManager matchManager;

    private User user;

    private void Awake()
    {
        matchManager = Location.Instance.MatchManager;
        user = User.Instance;
        // Replaces any camera set in the inspector.
        mainCam = Camera.main;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (AppMode.Instance.Settings.IsDevMode)
        {
            var clickPosition = Input.mousePosition;
            // ScreenToWorldPoint reads z as the distance in front of the camera, so the click is
            // projected to that depth.
            clickPosition.z = 9.59f;
            var clickWorldPosition = mainCam.ScreenToWorldPoint(clickPosition);
            if (matchManager.IsCoinCanBeDropped && matchManager.BetSize.HasValue)
            {
                if (matchManager.BetSize.HasValue)
                {
                    if (user.MoneyCount >= matchManager.BetSize.Value)
                    {
                        m_ballGenerator.GenerateNew(matchManager.BetSize.Value, clickWorldPosition.x, clickWorldPosition.y);
                    }
                }
            }
        }
    }
}
