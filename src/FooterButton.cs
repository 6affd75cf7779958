/*
 * Shows one bet setting on a footer button: either the coin denomination, when IsBet is set, or
 * the coin count. Update polls the public Value and IsEnabled fields and pushes any change to the
 * label and the button, and match start and end toggle IsEnabled. When a bet is set, the chosen
 * value is copied into Value and saved to PlayerPrefs under the object name. The first game config
 * update restores that saved value into the match manager, checked against the first location's
 * allowed list.
 */
using PelviRen.WebApi.Models;
using System;
using UnityEngine;
using UnityEngine.UI;

public class FooterButton : MonoBehaviour
{
    public int Value;

    public bool IsBet;

    public bool IsEnabled = true;

    public bool GetAndSetToPlayerPrefs = true;

    private MatchManager matchManager;

    private GameConfig gameConfig;

    private Button m_button;
    private Text m_buttonText;

    private int _value;
    private string _text;
    private bool _isEnabled;
    private bool _isInitalized;

    public string Text
    {
        get
        {
            return _text;
        }
    }

    private void Awake()
    {
        matchManager = Location.Instance.MatchManager;
        gameConfig = GameConfig.Instance;
    }

    private void Start()
    {
        m_button = GetComponent<Button>();
        m_buttonText = GetComponentInChildren<Text>();
        _isEnabled = IsEnabled;
        // A value that differs from Value, its complement (-1 for 0), forces the first Update to
        // draw the label.
        _value = ~Value;
    }

    private void Update()
    {
        if (Value != _value)
        {
            // Without a label the cached value is not updated, so each later frame retries.
            if (m_buttonText)
            {
                _value = Value;
                _text = Utils.IntToStrWithSeparator(Value);
                m_buttonText.text = Text;
            }
        } 

        if (_isEnabled != IsEnabled)
        {
            if (m_button)
            {
                m_button.interactable = IsEnabled;
                _isEnabled = IsEnabled;
            }
        }
    }

    private void OnEnable()
    {
        matchManager.MatchStarted += Match_Started;
        matchManager.MatchEnded += Match_Ended;
        matchManager.BetWasSet += Match_BetWasSet;

        gameConfig.Updated += GameConfig_Updated;
    }

    private void OnDisable()
    {
        matchManager.MatchStarted -= Match_Started;
        matchManager.MatchEnded -= Match_Ended;
        matchManager.BetWasSet -= Match_BetWasSet;

        gameConfig.Updated -= GameConfig_Updated;
    }

    private void Match_Started(object sender, System.EventArgs e)
    {
        IsEnabled = false;
    }

    private void Match_Ended(object sender, System.EventArgs e)
    {
        IsEnabled = true;
    }

    private void Match_BetWasSet(object sender, System.EventArgs e)
    {
        int? neededValue;
        if (IsBet)
        {
            neededValue = matchManager.ChosenCoinDenomination;
        }
        else
        {
            neededValue = matchManager.ChosenCoinCount;
        }

        // A missing value or a cleared prefs flag leaves Value untouched.
        if (neededValue.HasValue && GetAndSetToPlayerPrefs)
        {
            Value = neededValue.Value;
            var prefsKey = this.name + "_Value";
            PlayerPrefs.SetInt(prefsKey, Value);
        }
    }

    private void GameConfig_Updated(object sender, EventArgs e)
    {
        // Runs once. The flag is set only after a config with at least one location arrives, so
        // earlier empty updates do not use it up.
        if (!_isInitalized)
        {
            if (gameConfig.Locations != null && gameConfig.Locations.Length > 0)
            {
                var config = gameConfig.Locations[0];
                var prefsKey = this.name + "_Value";
                int savedValue = PlayerPrefs.GetInt(prefsKey, -1);
                _isInitalized = true;
                
                // GetInt returns -1 when nothing is saved, so the inspector Value is used instead.
                if (savedValue < 0)
                {
                    savedValue = Value;
                }

                if (IsBet)
                {
                    // A value not in the allowed list is replaced by the first entry, so a saved
                    // 50 with bets 10, 20 and 100 becomes 10. An empty list keeps the value.
                    if (config.Bets.Length > 0 && Array.IndexOf(config.Bets, (long)savedValue) < 0)
                    {
                        savedValue = (int)config.Bets[0];
                    }

                    // The bet goes in the second argument and the coin count in the first.
                    matchManager.SetBet(null, savedValue);
                }
                else
                {
                    if (config.Coins.Length > 0 && Array.IndexOf(config.Coins, savedValue) < 0)
                    {
                        savedValue = config.Coins[0];
                    }
                    matchManager.SetBet(savedValue, null);
                }
            }
        }
    }
}
