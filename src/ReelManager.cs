/*
 * Turns a set of picked slot symbols into a scored win and drives how the reels react to it. When
 * the location reports it is initialized, the first location config is read into Icon objects,
 * each mapping an icon name to a SymbolType with its two- and three-in-a-row payouts. The same
 * config supplies queue settings to every ReelModel whose Id matches. One reel at a time is
 * current: ActivateReel subscribes to its models' pick, put-back and end-of-win events, and each
 * pick change is scored by GetWin. A win starts the win process on the matching models, sets the
 * bet on the activating coin and raises "slot/win", while non-matching picks are put back.
 */
using PelviRen.WebApi.Models;
using PelviRen.WebApi.Models.Features;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Represents an Icon.
/// </summary>
public class Icon
{
    public int Id;
    public string Name;
    public string Image;
    public float Payout2;
    public float Payout3;

    public bool IsWild;
    public SymbolType Symbol;

    public Icon(int id, string name, string image, float payout2, float payout3)
    {
        Id = id;
        Name = name;
        Image = image;
        Payout2 = payout2;
        Payout3 = payout3;

        IsWild = false;
        Symbol = SymbolType.None;

        // Enum names are lowercased and compared with the name after its spaces are removed and it
        // is lowercased, so "bo nus" matches SymbolType.Bonus. The position of the match in the
        // enum value list becomes the symbol, and a name with no match leaves None.
        var symbolNames = ((SymbolType[])Enum.GetValues(typeof(SymbolType))).Select(i => i.ToString().ToLower()).ToList();
        var normalizedName = name.Replace(" ", string.Empty);
        var index = symbolNames.IndexOf(normalizedName.ToLower());
        if (index >= 0)
        {
            Symbol = (SymbolType)index;
        }

        // IsWild is true only for Bonus, the symbol that GetWin lets fill in for another symbol in
        // a three-symbol match.
        IsWild = Symbol == SymbolType.Bonus;
    }
}

/// <summary>
/// Represents a win.
/// </summary>
public class Win
{
    /// <summary>
    /// Set by GetWin to 0 (no win), 2 or 3.
    /// </summary>
    public int matchCount;
    public float multiplier;
    /// <summary>
    /// Holds the winning symbols. When Bonus completes a three-match, it holds both the matched
    /// symbol and Bonus, so models holding either one take part in the win.
    /// </summary>
    public List<SymbolType> symbols;

    public Win()
    {
        matchCount = 0;
        multiplier = 0f;
        symbols = new List<SymbolType>();
    }
}

/// <summary>
/// Symbol representation.
/// </summary>
[Serializable]
public class SymbolTexture
{
    public SymbolType symbolType;
    public Sprite sprite;
}

/// <summary>
/// Manager the slot reels.
/// </summary>
public class ReelManager : MonoBehaviour, IBoardElement
{
    /// <summary>
    /// Inspector list of sprites per symbol, searched in order by GetSprite.
    /// </summary>
    [SerializeField]
    private SymbolTexture[] symbolTexture;

    private Reel[] reels;
    private Reel currReel;

    private Location location;
    private MatchManager matchManager;
    private GameConfig gameConfig;

    /// <summary>
    /// Built by Initialize and null until then; the id lookups return defaults while it is null or
    /// empty.
    /// </summary>
    private Icon[] icons;

    /// <summary>
    /// Seconds passed to StartWinProcess and ShowLine; replaced by the "win_duration" feature when
    /// a match starts.
    /// </summary>
    private float winDuration = 1f;

    /// <summary>
    /// Match count of the last scored pick set, compared with the next result to skip re-announcing
    /// the same win and to ignore a fall from 3 to 2.
    /// </summary>
    private int lastWinMatchCount;

    public Reel CurrReel
    {
        get
        {
            return currReel;
        }
    }

    public Win LastWin { get; private set; }

    private void Awake()
    {
        location = Location.Instance;
        matchManager = location.MatchManager;
        gameConfig = GameConfig.Instance;

        // Passing true also collects reels on inactive children, so those reels are initialized
        // and configured as well.
        reels = GetComponentsInChildren<Reel>(true);
        foreach (var reel in reels)
        {
            reel.InitMono();
        }
    }

    void Start()
    {
        
    }

    private void OnEnable()
    {
        location.Initialized += Location_Initialized;

        matchManager.MatchStarted += MatchManager_MatchStarted;
    }

    private void OnDisable()
    {
        location.Initialized -= Location_Initialized;

        matchManager.MatchStarted -= MatchManager_MatchStarted;
    }

    private void Location_Initialized(object sender, EventArgs e)
    {
        Initialize();
    }

    public SymbolType GetSymbolById(int id)
    {
        if (icons != null && icons.Length > 0)
        {
            // FirstOrDefault on the projected symbols yields the default SymbolType value when no
            // icon has the id.
            return icons.Where(i => i.Id == id).Select(i => i.Symbol).FirstOrDefault();
        }

        return SymbolType.None;
    }

    public int GetIdBySymbol(SymbolType symbol)
    {
        if (icons != null && icons.Length > 0)
        {
            // Returns 0 when no icon has the symbol; if several icons share it, the first in
            // config order is used.
            return icons.Where(i => i.Symbol == symbol).Select(i => i.Id).FirstOrDefault();
        }

        return 0;
    }

    /// <summary>
    /// Initializes the reels.
    /// </summary>
    void Initialize()
    {
        // Only the first location entry is used.
        var locationConfig = gameConfig.Locations.FirstOrDefault();

        icons = new Icon[locationConfig.Icons.Length];

        for (int i = 0; i < locationConfig.Icons.Length; i++)
        {
            var iconSetting = locationConfig.Icons[i];
            icons[i] = new Icon(iconSetting.Id, iconSetting.Name, iconSetting.Image, (float)iconSetting.Payout2, (float)iconSetting.Payout3);
        }

        // Each reel setting is matched by Id against the models of every reel, so any model with
        // that Id takes the queue of icon ids. The speed is multiplied by 90 before it becomes the
        // motor rotation speed.
        foreach (var reelSetting in locationConfig.Reels)
        {
            foreach (var reel in reels)
            {

                var reelModel = reel.ReelModels.FirstOrDefault(i => i.Id == reelSetting.Id);
                if (reelModel != null)
                {
                    reelModel.ConfigureReelQueue(reelSetting.Icons,
                        90f * (float)reelSetting.Speed, (float)reelSetting.DisplayTime, (float)reelSetting.WarningTime, (float)reelSetting.AddTime);
                }
            }
        }
    }

    /// <summary>
    /// Activates the given reel.
    /// </summary>
    /// <param name="activateReel"></param>
    public void ActivateReel(Reel activateReel)
    {
        if (currReel != activateReel)
        {
            currReel = activateReel;
            // Subscription waits until the end of the frame and takes the reel current then.
            StartCoroutine(SubscribeCoroutine());
        }
    }

    /// <summary>
    /// Subscribes event delegate.
    /// </summary>
    /// <returns></returns>
    IEnumerator SubscribeCoroutine()
    {
        yield return new WaitForEndOfFrame();
        // A reel deactivated in the same frame is not subscribed, and removing first keeps one
        // subscription when several activations of the frame end here.
        if (currReel == null)
        {
            yield break;
        }
        foreach (var reelModel in currReel.ReelModels)
        {
            reelModel.SymbolPicked -= Reel_SymbolPickChanged;
            reelModel.SymbolPutBack -= Reel_SymbolPickChanged;
            reelModel.SelectedSymbolEndWin -= Reel_SelectedSymbolEndWin;
            reelModel.SymbolPicked += Reel_SymbolPickChanged;
            reelModel.SymbolPutBack += Reel_SymbolPickChanged;
            reelModel.SelectedSymbolEndWin += Reel_SelectedSymbolEndWin;
        }
    }

    /// <summary>
    /// Deactivate the given reel.
    /// </summary>
    /// <param name="deactivateReel"></param>
    public void DeactivateReel(Reel deactivateReel)
    {
        // Unsubscribing now and clearing currReel also makes any pending SubscribeCoroutine exit
        // without subscribing.
        if (currReel == deactivateReel)
        {
            foreach (var reelModel in currReel.ReelModels)
            {
                reelModel.SymbolPicked -= Reel_SymbolPickChanged;
                reelModel.SymbolPutBack -= Reel_SymbolPickChanged;
                reelModel.SelectedSymbolEndWin -= Reel_SelectedSymbolEndWin;
            }

            currReel = null;
        }
    }

    /// <summary>
    /// Event delegate on symbol pick / put back.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Reel_SymbolPickChanged(object sender, ReelEventArgs e)
    {
        // One entry per model, in model order, with None for models that hold no pick.
        var pickedSymbols = currReel.ReelModels.Select(i => i.PickedSymbol).ToArray();
        var win = GetWin(pickedSymbols);

        Coin activationCoin = null;
        // Sums bets only from models whose pick is part of the win; with no win the symbol list is
        // empty and the total is 0.
        var totalBet = currReel.ReelModels.Where(i => win.symbols.Contains(i.PickedSymbol)).Sum(i => i.BetSize);

        // The same non-zero count as before means the win was already announced, so only the
        // post-win check is scheduled. One example is the re-entry caused by putting back a losing
        // pick in the loop below, which leaves the winning pair.
        if (lastWinMatchCount == win.matchCount && lastWinMatchCount > 0)
        {
            StartCoroutine(SlotPostWinningCheck());
            return;
        }

        var beforeLastWinMatchCount = lastWinMatchCount;
        lastWinMatchCount = win.matchCount;
        // A drop from a three-match to a two-match is recorded but not announced.
        if (beforeLastWinMatchCount == 3 && lastWinMatchCount == 2)
        {
            return;
        }

        // Do not win.
        if (win.matchCount == 0)
        {
            // When every model holds a pick and nothing matches, all picks are put back. Each
            // put-back raises SymbolPutBack and re-enters this handler.
            if (pickedSymbols.Count(i => i != SymbolType.None) == currReel.ReelModels.Count())
            {
                foreach (var reelModel in currReel.ReelModels)
                {
                    reelModel.PutBackSymbol();
                }
            }
        }

        // Win.
        if (win.matchCount > 1)
        {
            string lineName = string.Empty;
            // Models holding a winning symbol start the win process (Win3 for a three-match), and
            // their game object names are joined into the line name passed to ShowLine. Any other
            // model holding a pick is put back.
            foreach (var reelModel in currReel.ReelModels)
            {
                if (win.symbols.Contains(reelModel.PickedSymbol))
                {
                    reelModel.StartWinProcess(winDuration, win.matchCount == 3);
                    if (reelModel.ActivationCoin != null)
                    {
                        // If several winning models hold a coin, the last one in model order is
                        // kept.
                        activationCoin = reelModel.ActivationCoin;
                    }
                    lineName += reelModel.gameObject.name;
                }
                else if (reelModel.PickedSymbol != SymbolType.None)
                {
                    reelModel.PutBackSymbol();
                }
            }

            if (activationCoin != null)
            {
                activationCoin.Bet = totalBet;
            }

            LastWin = win;
            currReel.WinLineManager.ShowLine(lineName, winDuration);

            // The payout is totalBet times the multiplier: bets of 2 and 3 with a Payout2 of 1.5
            // give 5 x 1.5 = 7.5.
            location.TriggerEvent("slot/win", win.matchCount, -1, totalBet * win.multiplier, activationCoin, currReel);
        }
    }

    /// <summary>
    /// Event delegate on end of winning process.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Reel_SelectedSymbolEndWin(object sender, WinEventArgs e)
    {
        // Raised when a model leaves Win or Win3, so the check runs after the win animation.
        StartCoroutine(SlotPostWinningCheck());
    }

    private IEnumerator SlotPostWinningCheck()
    {
        // Waiting until the end of the frame lets every model finish its state change first. After
        // a two-match with every model picked, the models that just left a win state are put back,
        // leaving the third pick.
        yield return new WaitForEndOfFrame();
        if (lastWinMatchCount == 2)
        {
            var allPicked = currReel.ReelModels.All(i => i.PickedSymbol != SymbolType.None);
            if (allPicked)
            {
                foreach (var reelModel in currReel.ReelModels)
                {
                    if (reelModel.WasWinning)
                    {
                        reelModel.PutBackSymbol();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gets win from the given symbols.
    /// </summary>
    /// <param name="symbols"></param>
    /// <returns></returns>
    private Win GetWin(IEnumerable<SymbolType> symbols)
    {
        // At most one case below applies, since the cases differ in the number of distinct
        // symbols, the Bonus count or the None count. If no case matches, the Win stays empty with
        // a count of 0.
        var win = new Win();

        var distinctSymbols = symbols.Distinct();
        var bonusCount = symbols.Count(i => i == SymbolType.Bonus);
        var noneCount = symbols.Count(i => i == SymbolType.None);

        // All picks are equal and none is empty; for example, three Bonus picks give a three-match
        // on Bonus.
        if (distinctSymbols.Count() == 1 && noneCount == 0)
        {
            // Match3 - 1.
            var symbol = distinctSymbols.FirstOrDefault();

            win.matchCount = 3;
            win.multiplier = GetMultiplierForSymbol(symbol, 3);
            win.symbols.Add(symbol);
        }

        // Two distinct symbols, one of them Bonus, with nothing empty: Bonus fills in for the
        // other symbol, so picks A, Bonus, A score A's Payout3.
        if (distinctSymbols.Count() == 2 && bonusCount > 0 && noneCount == 0)
        {
            // Match3 - 2.
            var symbol = distinctSymbols.FirstOrDefault(i => i != SymbolType.Bonus);

            win.matchCount = 3;
            win.multiplier = GetMultiplierForSymbol(symbol, 3);
            win.symbols.Add(symbol);
            win.symbols.Add(SymbolType.Bonus);
        }

        // Two plain symbols with no gap: the symbol that appears twice wins. For picks B, A, A the
        // first distinct symbol is B with a count of 1, so A is chosen.
        if (distinctSymbols.Count() == 2 && bonusCount == 0 && noneCount == 0)
        {
            // Match2 are equals.
            var firstSymbol = distinctSymbols.FirstOrDefault();
            var secondSymbol = distinctSymbols.Where(i => i != firstSymbol).FirstOrDefault();
            var firstSymbolCount = symbols.Count(i => i == firstSymbol);

            var symbol = firstSymbolCount == 2 ? firstSymbol : secondSymbol;

            win.matchCount = 2;
            win.multiplier = GetMultiplierForSymbol(symbol, 2);
            win.symbols.Add(symbol);
        }

        // One empty model plus one other distinct symbol: picks A, A, None score A's Payout2, and
        // Bonus, Bonus, None score Bonus.
        if (distinctSymbols.Count() == 2 && noneCount == 1)
        {
            var symbol = distinctSymbols.FirstOrDefault(i => i != SymbolType.None);

            win.matchCount = 2;
            win.multiplier = GetMultiplierForSymbol(symbol, 2);
            win.symbols.Add(symbol);
        }

        return win;
    }

    /// <summary>
    /// Gets the multiplier according to the symbol and the win match count.
    /// </summary>
    /// <param name="symbol"></param>
    /// <param name="countInARow"></param>
    /// <returns></returns>
    private float GetMultiplierForSymbol(SymbolType symbol, int countInARow)
    {
        // A missing icon logs a warning and pays 0; counts other than 2 or 3 also pay 0.
        var icon = icons.Where(i => i.Symbol == symbol).FirstOrDefault();
        if (icon == null)
        {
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
            // Returns the sprite of the first entry for the type, or null when there is no such
            // entry or no array is assigned.
            var symbol = symbolTexture.FirstOrDefault(i => i.symbolType == symbolType);
            if (symbol != null)
            {
                return symbol.sprite;
            }
        }

        return null;
    }

    private void MatchManager_MatchStarted(object sender, EventArgs e)
    {
        Features features = gameConfig.Features;

        // The local shadows the field; when the value is absent, the previous duration is kept.
        var winDuration = features.GetProperty<double?>("slot", "win_duration");
        if (winDuration != null)
        {
            this.winDuration = (float)winDuration.Value;
        }
    }

    public void Reset()
    {
        // On a subscribed reel, each put-back raises SymbolPutBack and so re-scores the reel
        // through Reel_SymbolPickChanged.
        foreach (var reelModel in currReel.ReelModels)
        {
            reelModel.PutBackSymbol();
        }
    }

    public void FullRestart() { }
}
