/*
 * Wraps MatchManager's match start and end in server calls, scores the board events that gameplay
 * reports through TriggerEvent, and rebroadcasts them as EventHappened and, for paying events,
 * WinEventHappened. When a match starts it also applies physics feature values from GameConfig to
 * gravity, to the shared physics materials and to the push vectors of springs and side holes on
 * the board. OnInitialize must run before a match starts, because it finds the board that
 * ProcessPhysicsFeatures searches and raises Initialized, on which BetPanel loads its bet.
 * Alongside it sit the plain data and event argument types these classes pass around.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using PelviRen.WebApi.Services;
using PelviRen.WebApi.Models.Features;
using Newtonsoft.Json;
using Assets.WebApi.Models.Match;

public class Location: Singleton<Location>
{
  public event EventHandler<MatchEventArgs> EventHappened;
  public event EventHandler<MatchWinEventArgs> WinEventHappened;
  public event EventHandler AfterInitialized;
  public event EventHandler Initialized;
  
  public bool IsInitialized;

  /// <summary>
  /// Created on first access, so the MatchManager lives on this same GameObject and subscribing in
  /// OnEnable is enough to bring it into being.
  /// </summary>
  public MatchManager MatchManager 
  {
    get {
      if ( !_matchManager)
        _matchManager = gameObject.AddComponent<MatchManager>();
      return _matchManager;
    }
  }
  private MatchManager _matchManager;

  private string gameId;
  
  private GameConfig gameConfig;
  private MatchService matchService;
  private User user;

  [SerializeField] private PhysicsMaterial2D bumperround;
  [SerializeField] private PhysicsMaterial2D gates;
  [SerializeField] private PhysicsMaterial2D peg;
  [SerializeField] private PhysicsMaterial2D propellers;
  [SerializeField] private PhysicsMaterial2D star;
  [SerializeField] private PhysicsMaterial2D slot;
  [SerializeField] private PhysicsMaterial2D triangle;
  [SerializeField] private PhysicsMaterial2D verticalbar;
  [SerializeField] private PhysicsMaterial2D walls;
  
  [SerializeField] private GameObject board;
  
  private Spring[] springs;
  private SideHole[] holes;
  
  void Awake()
  {
    gameConfig = Singleton<GameConfig>.Instance;
    matchService = Assets.Platform.WebApi.Core.Singleton<MatchService>.Instance;
    user = Singleton<User>.Instance;
  }
  
  void OnEnable()
  {
    MatchManager.MatchStarted += MatchManager_MatchStarted;
    MatchManager.MatchEnded += MatchManager_MatchEnded;
  }
  
  void OnDisable()
  {
    MatchManager.MatchStarted -= MatchManager_MatchStarted;
    MatchManager.MatchEnded -= MatchManager_MatchEnded;
  }
  
  void MatchManager_MatchStarted(object sender, EventArgs e)
  {
    Match match = MatchManager.CurrentMatch;
    
    // The request carries the first location's id and the match's denomination and bought coins,
    // with null sent as 0. gameId and the won total are filled only when the callback runs, while
    // the physics setup below runs straight away.
    matchService.StartMatch(new StartMatchRequest() { Location = gameConfig.Locations.FirstOrDefault().Id, Price = (match.CoinDenomination).GetValueOrDefault(), Tokens = (match.BoughtCoinCount).GetValueOrDefault() }, result => {
        gameId = result.MatchId;
        int winCoins=0;
        // A value that does not parse leaves winCoins at 0, so the won total is reset to 0.
        int.TryParse(result.RunningWinCoins, out winCoins);
        user.MoneyWonCount = winCoins;
    });
       
     ProcessPhysicsFeatures();
  }
  
  void MatchManager_MatchEnded(object sender, ActionEventArgs e)
  {
    // The callback from ActionEventArgs is handed on to FinishMatch; when MatchManager ends a
    // match in order to start another, that callback is what starts the next one.
    matchService.FinishMatch(new Assets.WebApi.Models.Match.FinishMatchData() { MatchId = gameId }, e.callback);
  }
  
  public void OnInitialize()
  {
    board = GameObject.FindGameObjectWithTag("Board");
    
    // Initialized handlers run before AfterInitialized ones, and both run before the board/setup
    // event, so AfterInitialized listeners see whatever Initialized listeners set up.
    if (Initialized != null)
      Initialized(this, EventArgs.Empty);
    
    if (AfterInitialized != null)
      AfterInitialized(this, EventArgs.Empty);

    TriggerEvent("board/setup");
  }

  /// <summary>
  /// Scores and broadcasts one board event. A win is computed only when a match exists and a coin
  /// is given; it is then added to the coin, the user's won total and the match's total. With no
  /// current match the event is still sent through EventHappened, just without scoring.
  /// </summary>
  public void TriggerEvent(string name, int state = -1, int objectId = -1, float value = 0f, Coin coin = null, UnityEngine.Object unityObject = null)
  {
    Match match = MatchManager.CurrentMatch;
    if (match != null) {
      int winValue = 0;
      int bet = 0;
      if (coin != null) {
        winValue = GetWinValue(name, state, objectId, value, coin.Denomination);
        coin.WinAmount += winValue;
        user.MoneyWonCount += winValue;
        bet = Mathf.RoundToInt(coin.Bet);
      }
      match.MoneyWeWonInLastMatch += winValue;

      if (string.Equals(name, "coin/destroy")) {
        DropTokenData data=new DropTokenData();
        data.TokenCost = coin.Denomination;
        data.WinAmount = coin.WinAmount;

        // For coin/destroy the broadcast carries the coin's id and denomination in place of the
        // objectId and state that were passed in.
        objectId = coin.Id;
        state = coin.Denomination;

        matchService.HandleToken(data);
      }
      

      // WinEventHappened fires before EventHappened, and only for a positive win.
      if (winValue > 0 && WinEventHappened != null) {
        MatchWinEventArgs args = new MatchWinEventArgs(name, state, objectId, value, coin, unityObject, bet, winValue);
        WinEventHappened(this, args);
      }
    }
    if (EventHappened != null) {
      MatchEventArgs args = new MatchEventArgs(name, state, objectId, value, coin, unityObject);
      EventHappened(this, args);
    }
  }

  /// <summary>
  /// Turns an event into coins as denomination times a coefficient, floored. With denomination 5,
  /// peg/activate in state 2 gives 5 × 12 = 60, peg/clear gives 15, bumper/popup 5, and
  /// bumper/activate and bar/activate 10. slot/win ignores the denomination and pays the floored
  /// value, so 7.9 pays 7; any other name pays 0.
  /// </summary>
  private int GetWinValue(string eventName, int state, int objectId, float value, int coinDenomination)
  {
    float coeff = 0.0f;
    
    if (eventName == "peg/activate")
    {
      coeff = state * 6f;
    }
    
    if (eventName == "peg/clear")
    {
      coeff = 3;
    }
    
    if (eventName == "bumper/popup")
    {
      coeff = 1f;
    }
    
    if (eventName == "bumper/activate")
    {
      coeff = 2f;
    }
    
    if (eventName == "bar/activate")
    {
      coeff = 2f;
    }
    
    if (eventName == "slot/win")
      return Mathf.FloorToInt(value);
    
    return Mathf.FloorToInt(coinDenomination * coeff);
  }
  
  /// <summary>
  /// Gravity comes from the shared physics feature, and everything else from the feature named
  /// physics_ plus the first location's id.
  /// </summary>
  private void ProcessPhysicsFeatures()
  {
    PelviRen.WebApi.Models.Features.Features features = gameConfig.Features;
    
    string featureName = "physics_" + gameConfig.Locations.FirstOrDefault().Id;
    
    double? gravity = features.GetProperty<double?>("physics", "gravity", null);
    LocationPhysicsFeature feature = features.GetFeature<LocationPhysicsFeature>(featureName);
    
    // Gravity changes only when the shared value exists. The location feature's gravity then wins
    // if it is set and the feature is enabled. Only the y component is replaced.
    if (gravity.HasValue)
    {
      Vector2 vGrav = Physics2D.gravity;
      
      if (feature.gravity.HasValue && feature.enabled)
        vGrav.y = (float)feature.gravity.Value;
      else
        vGrav.y = (float)gravity.Value;
      
      Physics2D.gravity = vGrav;
    }
    
    // Every step after this needs the location feature to be enabled.
    if (!feature.enabled)
      return;
    
    // The true argument includes inactive children, so disabled springs and holes are configured
    // too.
    springs = board.GetComponentsInChildren<Spring>(true);
    holes = board.GetComponentsInChildren<SideHole>(true);
    
    // Each material is edited in place, so every collider using it takes the new bounciness or
    // friction. A missing value leaves that property unchanged.
    if (bumperround)
    {
      if (feature.bumperround_b.HasValue)
        bumperround.bounciness = (float)feature.bumperround_b.Value;
      if (feature.bumperround_f.HasValue)
        bumperround.friction = (float)feature.bumperround_f.Value;
    }
    
    if (gates)
    {
      if (feature.gates_b.HasValue)
        gates.bounciness = (float)feature.gates_b.Value;
      if (feature.gates_f.HasValue)
        gates.friction = (float)feature.gates_f.Value;
    }
    
    if (peg)
    {
      if (feature.peg_b.HasValue)
        peg.bounciness = (float)feature.peg_b.Value;
      if (feature.peg_f.HasValue)
        peg.friction = (float)feature.peg_f.Value;
    }
    
    if (propellers)
    {
      if (feature.propellers_b.HasValue)
        propellers.bounciness = (float)feature.propellers_b.Value;
      if (feature.propellers_f.HasValue)
        propellers.friction = (float)feature.propellers_f.Value;
    }
    
    if (star)
    {
      if (feature.star_b.HasValue)
        star.bounciness = (float)feature.star_b.Value;
      if (feature.star_f.HasValue)
        star.friction = (float)feature.star_f.Value;
    }
    
    if (slot)
    {
      if (feature.slot_b.HasValue)
        slot.bounciness = (float)feature.slot_b.Value;
      if (feature.slot_f.HasValue)
        slot.friction = (float)feature.slot_f.Value;
    }
    
    if (triangle)
    {
      if (feature.triangle_b.HasValue)
        triangle.bounciness = (float)feature.triangle_b.Value;
      if (feature.triangle_f.HasValue)
        triangle.friction = (float)feature.triangle_f.Value;
    }
     
    if (verticalbar)
    {
      if (feature.verticalbar_b.HasValue)
        verticalbar.bounciness = (float)feature.verticalbar_b.Value;
      if (feature.verticalbar_f.HasValue)
        verticalbar.friction = (float)feature.verticalbar_f.Value;
    }
    
    if (walls)
    {
      if (feature.walls_b.HasValue)
        walls.bounciness = (float)feature.walls_b.Value;
      if (feature.walls_f.HasValue)
        walls.friction = (float)feature.walls_f.Value;
    }
    
    // Push strings hold x;y. With 3;5 a left spring gets (3, 5) and a right one (-3, 5), mirroring
    // the horizontal push. Strings with fewer than two parts are ignored, and any extra parts go
    // unused.
    if (!string.IsNullOrEmpty(feature.topspring_push))
    {
      float[] values = Array.ConvertAll(feature.topspring_push.Split(';'), float.Parse);
      
      if (values.Length > 1)
      {
        var topsprings = springs.Where(i => i.PhysicsName == "topspring_push");
        
        foreach (var i in topsprings)
          i.SetPushDirection(new Vector2(i.IsLeft ? values[0] : -values[0], values[1]));
      }
    }
    
    if (!string.IsNullOrEmpty(feature.bottomspring_push))
    {
      float[] values = Array.ConvertAll(feature.bottomspring_push.Split(';'), float.Parse);
      
      if (values.Length > 1)
      {
        var bottomsprings = springs.Where(i => i.PhysicsName == "bottomspring_push");
        
        foreach (var i in bottomsprings)
          i.SetPushDirection(new Vector2(i.IsLeft ? values[0] : -values[0], values[1]));
      }
    }
    
    // Side holes use the same x;y format and mirroring, applied as an impulse.
    if (!string.IsNullOrEmpty(feature.topgate_push))
    {
      float[] values = Array.ConvertAll(feature.topgate_push.Split(';'), float.Parse);
      
      if (values.Length > 1)
      {
        var topholes = holes.Where(i => i.PhysicsName == "topgate_push");
        
        foreach (var i in topholes)
          i.SetImpulse(new Vector2(i.IsLeft ? values[0] : -values[0], values[1]));
      }
    }
    
    if (!string.IsNullOrEmpty(feature.bottomgate_push))
    {
      float[] values = Array.ConvertAll(feature.bottomgate_push.Split(';'), float.Parse);
      
      if (values.Length > 1)
      {
        var bottomholes = holes.Where(i => i.PhysicsName == "bottomgate_push");
        
        foreach (var i in bottomholes)
          i.SetImpulse(new Vector2(i.IsLeft ? values[0] : -values[0], values[1]));
      }
    }
  }
}

/// <summary>
/// Per-match record. The nullable counts stay null when no count or denomination was chosen, and
/// MoneyWeWonInLastMatch sums the wins TriggerEvent scores while this is the current match.
/// </summary>
public class Match
{
  public int Id;
  public int? BoughtCoinCount;
  public int? CoinCountLeft;
  public int? CoinDenomination;
  public int MoneyWeWonInLastMatch;
}

public class MatchEventArgs: EventArgs
{
  public MatchEventArgs(string name, int state_id, int object_id, float value, Coin coin, UnityEngine.Object unityObject)
  {
    this.name = name;
    this.state_id = state_id;
    this.object_id = object_id;
    this.value = value;
    this.coin = coin;
    this.unity_object = unityObject;
  }
  
  public string name { get; private set; }
  public int state_id { get; private set; }
  public int object_id { get; private set; }
  public float value { get; private set; }
  public Coin coin { get; private set; }
  public UnityEngine.Object unity_object { get; private set; }
}

/// <summary>
/// Adds the bet read from the coin, rounded to an int, and the coins won by the event.
/// </summary>
public class MatchWinEventArgs: MatchEventArgs
{
  public MatchWinEventArgs(string name, int state_id, int object_id, float value, Coin coin, UnityEngine.Object unityObject, int bet, int winCoinCount) 
    : base(name, state_id, object_id, value, coin, unityObject)
  {
    this.bet = bet;
    this.win_coin_count = winCoinCount;
  }

  public int bet { get; private set; }
  public int win_coin_count { get; private set; }
}

public class CoinDropEventArgs: EventArgs
{
  public int match_id;
  public Coin coin;
  
  public CoinDropEventArgs(int match_id, Coin coin)
  {
    this.match_id = match_id;
    this.coin = coin;
  }
}

/// <summary>
/// Carries an action for the receiver to hand on; MatchManager uses it to start a match only after
/// the previous one has ended.
/// </summary>
public class ActionEventArgs: EventArgs
{
  public ActionEventArgs(Action callback)
  {
    this.callback = callback;    
  }
  
  public Action callback { get; private set; }
}
