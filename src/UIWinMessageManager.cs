/*
 * Listens for the location's win events and shows a floating win message over the winning object
 * when no end-round dialog applies. It converts the object's position plus its UIWinMessage shift
 * into this rect's coordinates. It then takes a pooled message from destroyedWinMessages or clones
 * the template child, and initializes it with an importance derived from bet and win.
 * activeWinMessageCount backs IsWinMessagesActive: it rises per message and falls through each
 * message's completion callback. While a message shows, User's money-won counter is held back
 * until the message's second callback updates it.
 */
using UnityEngine;

public class UIWinMessageManager : Singleton<UIWinMessageManager>
{
    public Transform goForSystemStuff;

    private Transform winMessageItem;
    private RectTransform rectTransform;
    [SerializeField]
    private Transform destroyedWinMessages;

    private Location location;
    private User user;

    private int activeWinMessageCount;
    public bool IsWinMessagesActive
    {
        get { return activeWinMessageCount > 0; }
    }

    #region Manage Methods
  
    protected UIWinMessageManager()
    {
    }

    void Awake()
    {
        AddSystemGO();
    }

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        user = User.Instance;
        location = Location.Instance;
        location.WinEventHappened += Location_WinEventHappened;
        winMessageItem = transform.Find("WinMessage-Default");
    }

    private void Location_WinEventHappened(object sender, MatchWinEventArgs e)
    {
        float winMoney = e.win_coin_count;
        float winMoneyInBets = e.bet;
        EndRoundDialogType dialogType = EndlessBoard.GetDialogTypeByWinningAndBet(winMoney, winMoneyInBets);
        // Only wins that get no end-round dialog get a floating message.
        if (dialogType != EndRoundDialogType.None)
            return; // nothing to do

        if (e.unity_object != null && e.unity_object is MonoBehaviour)
        {
            Transform tr = (e.unity_object as MonoBehaviour).transform;
            UIWinMessage message = tr.GetComponent<UIWinMessage>();
            if (message)
            {
                // The object's world position plus the shift goes through the main camera to
                // viewport coordinates.
                Vector3 viewportPoint = Camera.main.WorldToViewportPoint(tr.position + (Vector3)message.shift);

                // Viewport coordinates (0..1) map to positions centred on this rect; e.g. x 0.75
                // on width 800 gives 200.
                Vector2 uiMessagePosition = new Vector2(
                    viewportPoint.x * rectTransform.sizeDelta.x - rectTransform.sizeDelta.x * 0.5f,
                    viewportPoint.y * rectTransform.sizeDelta.y - rectTransform.sizeDelta.y * 0.5f);

                Transform newWinMessage;
                // SetParent below moves the pooled child out of the pool, so the next lookup gets
                // a different one.
                if (destroyedWinMessages.childCount > 0)
                {
                    newWinMessage = destroyedWinMessages.GetChild(0);
                }
                else
                {
                    newWinMessage = Instantiate(winMessageItem);
                }

                var winMessageRect = newWinMessage.GetComponent<RectTransform>();
                var winMessageController = newWinMessage.GetComponent<UIWinMessageController>();

                newWinMessage.SetParent(transform);
                // As first sibling it is drawn before, and so under, the messages already shown.
                newWinMessage.SetAsFirstSibling();
                winMessageRect.localScale = Vector3.one;
                // The message starts 20 units below the computed point.
                winMessageRect.anchoredPosition = uiMessagePosition + new Vector2(0, -20);
                newWinMessage.gameObject.SetActive(true);

                // Importance is where the win falls between bet and 10x bet: bet 10, win 55 gives
                // (55-10)/90 = 0.5. A zero bet makes diff zero, and a win on it the most important.
                var minWin = e.bet;
                var maxWin = e.bet * 10;
                int diff = maxWin - minWin;
                float importance = diff != 0 ? (Mathf.Clamp(e.win_coin_count, minWin, maxWin) - minWin) / (float) diff : 1f;

                // Holds back User's money-won counter until the message's callback calls
                // UpdateMoneyWonCounterManually.
                user.DelayMoneyWonCounter = true;
                winMessageController.Init(e.win_coin_count, importance, message.delay, RemoveActiveWinMessage, UpdateMoneyWonCountManually, destroyedWinMessages);

                // Paired with RemoveActiveWinMessage, which the message runs once as its
                // completion callback.
                activeWinMessageCount += 1;
            }
        }
    }

    private void UpdateMoneyWonCountManually()
    {
        user.UpdateMoneyWonCounterManually();
    }
    
    private void RemoveActiveWinMessage()
    {
        activeWinMessageCount -= 1;
    }

    private void AddSystemGO()
    {
        // This local hides the component's gameObject property inside this method.
        GameObject gameObject = new GameObject();
        gameObject.transform.SetParent(transform);
        gameObject.transform.SetAsFirstSibling();
        gameObject.name = "UI-WinMM-GOForSystemStuff";

        RectTransform rect = gameObject.AddComponent<RectTransform>();
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.localScale = Vector3.one;
        rect.localPosition = Vector3.zero;
        // Anchors from 0 to 1 with a zero sizeDelta stretch the container to fill this object.
        rect.sizeDelta = Vector2.zero;

        goForSystemStuff = gameObject.transform;
    }

    #endregion
}
