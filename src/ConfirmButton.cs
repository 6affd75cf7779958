/*
 * Confirms the bet chosen on two scroll pickers. Its label shows coin count times bet size,
 * recomputed on Start and whenever either picker raises ValueChanged while this button is enabled;
 * a click passes both values to MatchManager.SetBet and closes the dialog.
 */
using System;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ConfirmButton : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private ScrollPicker m_coinCountPicker;
    [SerializeField]
    private ScrollPicker m_betSizePicker;

    public string _______________;

    [SerializeField]
    private Text m_betText;

    [SerializeField]
    private BetOverlayDialog m_dialog;

    private MatchManager matchManager;

    private void Awake()
    {
        matchManager = Singleton<Location>.Instance.MatchManager;
    }

    private void Start()
    {
        ValueChanged();
    }

    private void OnEnable()
    {
        m_coinCountPicker.ValueChanged += CoinCountPicker_ValueChanged;
        m_betSizePicker.ValueChanged += BetSizePicker_ValueChanged;
    }

    /// <summary>
    /// Unsubscribing here pairs with OnEnable, so repeated enables never stack handlers and a
    /// disabled button stops updating its label.
    /// </summary>
    private void OnDisable()
    {
        m_coinCountPicker.ValueChanged -= CoinCountPicker_ValueChanged;
        m_betSizePicker.ValueChanged -= BetSizePicker_ValueChanged;
    }

    private void BetSizePicker_ValueChanged(object sender, System.EventArgs e)
    {
        ValueChanged();
    }

    private void CoinCountPicker_ValueChanged(object sender, System.EventArgs e)
    {
        ValueChanged();
    }

    private void ValueChanged()
    {
        // Example: 3 coins at bet size 50 show 150, formatted by Utils.IntToStrWithSeparator.
        int bet = m_coinCountPicker.GetValue() * m_betSizePicker.GetValue();
        m_betText.text = Utils.IntToStrWithSeparator(bet);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        matchManager.SetBet(m_coinCountPicker.GetValue(), m_betSizePicker.GetValue());
        m_dialog.CloseDialog();
    }
}
