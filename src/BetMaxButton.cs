/*
 * Applies the largest affordable bet, which BetOverlayDialog computes and assigns, when clicked,
 * then closes that dialog; its label shows maxBetSize times maxCoinCount. Zero values, meaning
 * nothing was affordable, skip SetBet but still close.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BetMaxButton : MonoBehaviour, IPointerClickHandler
{
    public int maxBetSize;
    public int maxCoinCount;
    [SerializeField]
    private Text m_betText;
    [SerializeField]
    private BetOverlayDialog m_dialog;
    private MatchManager matchManager;

    private void Awake()
    {
        matchManager = Singleton<Location>.Instance.MatchManager;
    }

    public void UpdateText()
    {
        m_betText.text = Utils.IntToStrWithSeparator(maxBetSize * maxCoinCount);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (maxBetSize > 0 && maxCoinCount > 0)
        {
            matchManager.SetBet(maxCoinCount, maxBetSize);
        }

        m_dialog.CloseDialog();
    }
}
