/*
 * Runs a coin-fed slot machine on the board. Once the location is initialized, it builds the icon
 * payout table from the first location config and loads each child reel's symbol strip and speed.
 * Coins passed to ConsumeCoin add to the bet and are held frozen in place; when the coin count
 * reaches the activation threshold, a coroutine spins every reel, waits, picks a symbol on each
 * and scores the result. A win highlights the matching reels, shows the win line, plays a sound
 * and raises a "slot/win" location event with the payout. After every spin the bet, held coin and
 * counter are reset, and match start can override the timings and threshold from feature settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VegasReelManager : MonoBehaviour, IBoardElement
{
    [SerializeField] private WinLineManager winLineManager;
    /// <summary>
    /// Lookup table for GetSprite; the first entry whose symbolType matches is used.
    /// </summary>
    [SerializeField] private SymbolTexture[] symbolTexture;
    /// <summary>
    /// Optional display of the coin counter, written as current/threshold by OnCoinCountChange.
    /// </summary>
    [SerializeField] private TextMesh coinCount;

    /// <summary>
    /// Every VegasReelModel under this object; spinning, picking and scoring all iterate this
    /// array.
    /// </summary>
    private VegasReelModel[] reels;

    private ObjectCollideAndSound collideAndSound;
    private Location location;
    private MatchManager matchManager;
    private GameConfig gameConfig;
    /// <summary>
    /// Null until Initialize runs, and while it is null GetSymbolById answers None.
    /// </summary>
    private Icon[] icons;
    private float winDuration = 3f;
    private float rotationDuration = 1.5f;
    private int coinCountToActivate = 1;
    /// <summary>
    /// Sum of the denominations of every coin consumed since the last spin was scored, including
    /// coins that arrive while the reels are turning.
    /// </summary>
    private int betSize;

    /// <summary>
    /// The most recently consumed coin; it stays frozen in the machine and carries the bet into the
    /// win event.
    /// </summary>
    private Coin currCoin;

    private int _currCoinCount = 0;
    /// <summary>
    /// The setter refreshes the counter text only when the value actually changes.
    /// </summary>
    private int currCoinCount
    {
        get
        {
            return _currCoinCount;
        }
        set
        {
            if (_currCoinCount != value)
            {
                _currCoinCount = value;
                OnCoinCountChange();
            }
        }
    }

    void Awake()
    {
        location = Location.Instance;
        matchManager = location.MatchManager;
        gameConfig = GameConfig.Instance;

        reels = GetComponentsInChildren<VegasReelModel>();

        collideAndSound = GetComponentInChildren<ObjectCollideAndSound>();
    }

    void Start()
    {
    }

    void OnEnable()
    {
        // Handlers are added here and removed in OnDisable, so a disabled machine reacts to
        // neither event.
        location.Initialized += Location_Initialized;

        matchManager.MatchStarted += MatchManager_MatchStarted;
    }

    void OnDisable()
    {
        location.Initialized -= Location_Initialized;

        matchManager.MatchStarted -= MatchManager_MatchStarted;
    }

    // wait untill location is initialized
    private void Location_Initialized(object sender, EventArgs e)
    {
        Initialize();
    }

    private void Initialize()
    {
        // Only the first location config is used, both for icons and for the reels' strips.
        var locationConfig = gameConfig.Locations.FirstOrDefault();

        icons = new Icon[locationConfig.Icons.Length];
        for (int i = 0; i < locationConfig.Icons.Length; i++)
        {
            var iconSetting = locationConfig.Icons[i];

            icons[i] = new Icon(iconSetting.Id, iconSetting.Name, iconSetting.Image, (float)iconSetting.Payout2, (float)iconSetting.Payout3);
        }

        foreach (var reelSetting in locationConfig.Reels)
        {
            // Reel settings with no child reel of the same Id are skipped, and reels without a
            // setting stay unconfigured.
            var reelModel = reels.FirstOrDefault(i => i.Id == reelSetting.Id);
            if (reelModel != null)
            {
                // Speed is scaled by 210, so a configured Speed of 2 gives a motor rotation speed
                // of 420.
                reelModel.ConfigureReelQueue(reelSetting.Icons, 210f * (float)reelSetting.Speed);
            }
        }
    }

    public SymbolType GetSymbolById(int id)
    {
        if (icons != null && icons.Length > 0)
        {
            // An id with no icon yields the default SymbolType value from FirstOrDefault.
            return icons.Where(i => i.Id == id).Select(i => i.Symbol).FirstOrDefault();
        }

        return SymbolType.None;
    }

    public void ConsumeCoin(Coin coin)
    {
        // The bet grows even when the counter is already full, so coins dropped during a spin join
        // that spin's bet; the previously held coin is destroyed and replaced.
        betSize += coin.Denomination;

        if (currCoin != null)
        {
            currCoin.DestroyCoin();
        }

        // Counting stops at the threshold, so the spin starts once, on the coin that reaches it:
        // with a threshold of 3 the third coin starts the coroutine, and later coins only add to
        // the bet until scoring resets the count.
        if (currCoinCount < coinCountToActivate)
        {
            currCoinCount++;

            if (currCoinCount == coinCountToActivate)
            {
                StartCoroutine(ReelsRotator());
            }
        }

        currCoin = coin;

        var rigidbody = coin.GetComponent<Rigidbody2D>();
        var collider = coin.GetComponent<Collider2D>();

        var coinPos = coin.transform.position;

        // Freezes the held coin: no physics response, no collisions, and its z is set to 1.
        rigidbody.isKinematic = true;
        collider.enabled = false;

        coinPos.z = 1;

        coin.transform.position = coinPos;
    }

    IEnumerator ReelsRotator()
    {
        winLineManager.HideLine();

        foreach (var reel in reels)
            reel.RotateReel();

        // Random.value / 2 lies in [0, 0.5], so the wait is rotationDuration ± 0.25; with the
        // default 1.5 that is 1.25 to 1.75 seconds.
        yield return new WaitForSeconds(rotationDuration - 0.25f + UnityEngine.Random.value / 2);

        // Picking happens after the wait, and CheckWinning reads each reel's PickedSymbol right
        // after.
        foreach (var reel in reels)
            reel.PickSymbol();

        CheckWinning();
    }

    void CheckWinning()
    {
        var symbols = reels.Select(i => i.PickedSymbol).ToArray();

        var winning = GetWin(symbols);

        // On no win, each reel gets a zero-length activation, which puts its symbol straight back.
        if (winning.matchCount <= 1)
        {
            foreach (var reel in reels)
                reel.StartActivationProcess(0, false);
        }

        if (winning.matchCount > 1)
        {
            string mainReelName = string.Empty;

            foreach (var reel in reels)
            {
                // Reels showing the winning symbol, or Bonus in a bonus win, are highlighted, and
                // their names are concatenated to identify the win line.
                if (winning.symbols.Contains(reel.PickedSymbol))
                {
                    reel.StartActivationProcess(winDuration, true);
                    mainReelName += reel.name;
                }
                else
                {
                    reel.StartActivationProcess(winDuration, false);
                }
            }

            winLineManager.ShowLine(mainReelName, winDuration);

            collideAndSound.PlayAudio();
            // The held coin carries the bet of the whole spin, as ReelManager's activation coin does.
            currCoin.Bet = betSize;
            // The payout is bet times multiplier; for example, a bet of 2 with a Payout3 of 10
            // gives 20.
            location.TriggerEvent("slot/win", winning.matchCount, -1, betSize * winning.multiplier, currCoin, this);
        }

        // This runs after every spin, won or not; setting currCoinCount to 0 also refreshes the
        // counter text.
        betSize = 0;
        currCoin.DestroyCoin();
        currCoin = null;
        currCoinCount = 0;
    }

    /// <summary>
    /// Scores the picked symbols by their distinct values, where None is a reel with no symbol.
    /// Traced with three reels: [X, X, X] is a 3-match; [X, Bonus, X] or [X, Bonus, Bonus] is a
    /// 3-match paid as X; [X, Y, X] is a 2-match on X; [X, None, X] is a 2-match on X. Three
    /// distinct symbols, or two None, match no branch, and the Win is returned as constructed.
    /// </summary>
    private Win GetWin(IEnumerable<SymbolType> symbols)
    {
        var win = new Win();

        var distinctSymbol = symbols.Distinct();

        var bonusCount = symbols.Count(i => i == SymbolType.Bonus);

        var nonWinningCount = symbols.Count(i => i == SymbolType.None);

        // This case also covers three Bonus symbols, paid at Bonus's Payout3.
        if (distinctSymbol.Count() == 1 && nonWinningCount == 0)
        {
            var symbol = distinctSymbol.FirstOrDefault();
            win.matchCount = 3;
            win.multiplier = GetMultiplierForSymbol(symbol, 3);
            win.symbols.Add(symbol);
        }

        if (distinctSymbol.Count() == 2 && bonusCount > 0 && nonWinningCount == 0)
        {
            var winNormalSymbol = distinctSymbol.FirstOrDefault(i => i != SymbolType.Bonus);
            win.matchCount = 3;
            win.multiplier = GetMultiplierForSymbol(winNormalSymbol, 3);
            win.symbols.Add(winNormalSymbol);
            win.symbols.Add(SymbolType.Bonus);
        }

        if (distinctSymbol.Count() == 2 && bonusCount == 0 && nonWinningCount == 0)
        {
            var firstSymbol = distinctSymbol.FirstOrDefault();
            var secondSymbol = distinctSymbol.Where(i => i != firstSymbol).FirstOrDefault();
            var firstSymbolCount = symbols.Count(i => i == firstSymbol);
            // The symbol counted twice wins: if the first distinct symbol occurs twice it is
            // chosen, otherwise the other one is.
            var winSymbol = firstSymbolCount == 2 ? firstSymbol : secondSymbol;
            win.matchCount = 2;
            win.multiplier = GetMultiplierForSymbol(winSymbol, 2);
            win.symbols.Add(winSymbol);
        }

        if (distinctSymbol.Count() == 2 && nonWinningCount == 1)
        {
            // This holds with or without Bonus, so [Bonus, None, Bonus] pays Bonus's Payout2.
            var winSymbol = distinctSymbol.FirstOrDefault(i => i != SymbolType.None);
            win.matchCount = 2;
            win.multiplier = GetMultiplierForSymbol(winSymbol, 2);
            win.symbols.Add(winSymbol);
        }

        return win;
    }

    /// <summary>
    /// Returns Payout2 or Payout3 of the first icon carrying this symbol; any other count pays 0.
    /// </summary>
    private float GetMultiplierForSymbol(SymbolType symbol, int countInARow)
    {
        var icon = icons.Where(i => i.Symbol == symbol).FirstOrDefault();

        if (icon == null)
        {
            // A symbol with no configured icon pays nothing, as in ReelManager.
            Debug.LogWarning("Issue>> Can't find Icon '" + symbol + "'");
            return 0;
        }

        if (countInARow == 2)
        {
            return icon.Payout2;
        }

        if (countInARow == 3)
        {
            return icon.Payout3;
        }
        return 0;
    }

    public Sprite GetSprite(SymbolType symbolType)
    {
        if (symbolTexture != null)
        {
            var texture = symbolTexture.FirstOrDefault(i => i.symbolType == symbolType);
            if (texture != null)
            {
                return texture.sprite;
            }
        }

        return null;
    }

    /// <summary>
    /// Each setting is optional, and missing keys keep the current value. The threshold is rounded,
    /// so 2.6 becomes 3, and the counter text is refreshed because currCoinCount itself did not
    /// change.
    /// </summary>
    private void MatchManager_MatchStarted(object sender, EventArgs e)
    {
        var features = gameConfig.Features;

        var winDuration = features.GetProperty<double?>("slot", "win_duration", null);
        var rotationDuration = features.GetProperty<double?>("slot", "rotation_duration", null);
        var coinCountToActivate = features.GetProperty<double?>("slot", "coin_count_to_activate", null);

        if (winDuration.HasValue)
        {
            this.winDuration = (float)winDuration.Value;
        }

        if (rotationDuration.HasValue)
        {
            this.rotationDuration = (float)rotationDuration.Value;
        }

        if (coinCountToActivate.HasValue)
        {
            this.coinCountToActivate = Mathf.RoundToInt((float)coinCountToActivate.Value);

            OnCoinCountChange();
        }
    }

    private void OnCoinCountChange()
    {
        if (coinCount)
        {
            // With one coin of a threshold of 3 this shows "1/3".
            coinCount.text = $"{currCoinCount}/{coinCountToActivate}";
        }
    }

    public void Reset()
    {
        // Clears every reel's picked symbol, which returns each picked reel to its Default state.
        foreach (var reel in reels)
        {
            reel.PutBackSymbol();
        }
    }

    public void FullRestart()
    {
    }
}
