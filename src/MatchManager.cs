/*
 * Keeps the list of matches and the active, paused and stopped flags, and announces every change
 * through its own events and as a named board event through Location.TriggerEvent. StartMatch
 * checks that the user can afford the chosen coins. It then either starts at once or, when a match
 * is active, ends that match first and starts the new one from the end callback. Update can stop a
 * match by itself once no coins are active and the check set by InitPauseMode has held for the
 * chosen time. Dropped coins lower the coins left and the user's money.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using PelviRen.WebApi.Services;
using Newtonsoft.Json;


public class MatchManager: MonoBehaviour
{
  public event EventHandler MatchStarted;
  public event EventHandler<ActionEventArgs> MatchEnded;
  public event EventHandler MatchPaused;
  public event EventHandler MatchUnpaused;
  public event EventHandler MatchStopped;
  public event EventHandler MatchUnstopped;
  public event EventHandler<CoinDropEventArgs> CoinDropped;
  public event EventHandler BetWasSet;
  
  public bool IsCoinCanBeDropped
  {
    get {
      return matchIsActive && !waitForCoinsToBeDestroyed; 
    }
  }
  
  public bool IsMatchNeedsToBeStarted
  {
    get {
      return !matchIsActive;
    }
  }
  
  public bool IsPaused { get; set; }
  public bool IsStopped { get; set; }
  
  private List<Match> matches;
  private bool matchIsActive;
  private bool waitForCoinsToBeDestroyed;
  private bool startNewMatchAfterCoinsWillBeDestroyed;
  
  public int? ChosenCoinCount;
  public int? ChosenCoinDenomination;
  public int? BetSize;
  
  /// <summary>
  /// The newest match, or null while none has started.
  /// </summary>
  public  Match CurrentMatch
  {
    get {
      return matches != null ? matches.LastOrDefault() : null;
    }
  }
  
  private Location location;
  private User user;
  
  private float matchCurrTimeAfterLastAction;
  private float matchWaitTillStop = 5.0f;
  private Func<bool> matchStopCheck;
  
  void Awake()
  {
    location = Singleton<Location>.Instance;
    user = Singleton<User>.Instance;
    matches = new List<Match>();
  }
  
  /// <summary>
  /// The idle timer adds frame time only while no coin is active and the stop check passes, and
  /// restarts from 0 otherwise. With InitPauseMode(5, check) the match stops after 5 unbroken
  /// seconds; ResetPauseMode clears the check, which turns this off.
  /// </summary>
  void Update()
  {
    if (!IsStopped && matchStopCheck != null)
    {
      if (Coin.ActiveCoinsCount == 0 && matchStopCheck())
        matchCurrTimeAfterLastAction += Time.deltaTime;
      else
        matchCurrTimeAfterLastAction = 0.0f;

      if (matchCurrTimeAfterLastAction >= matchWaitTillStop)
        StopCurrentMatch();
    }
  }

  /// <summary>
  /// A null argument keeps the earlier choice, so SetBet(null, null) only raises BetWasSet.
  /// </summary>
  public void SetBet(int? coinCount, int? coinDenomination)
  {
    if (coinCount != null)
      ChosenCoinCount = coinCount;

    if (coinDenomination != null)
      ChosenCoinDenomination = coinDenomination;

    OnBetWasSet(EventArgs.Empty);
  }

  /// <summary>
  /// Needs a current match. The coin/drop event is sent before CoinDropped, and both happen before
  /// the coin's denomination is taken from the user's money.
  /// </summary>
  public void CoinWasDropped(Coin coin)
  {
     if (CurrentMatch.CoinCountLeft != null)
       CurrentMatch.CoinCountLeft -= 1;
     
      location.TriggerEvent("coin/drop", -1, coin.Id, 0, coin);
      OnCoinDropped(new CoinDropEventArgs(CurrentMatch.Id, coin));
      
    user.MoneyCount -= coin.Denomination;
  }
  
  public void StartMatch()
  {
    Match match = new Match();
    // Ids follow the list count, so they run 0, 1, 2 in start order.
    match.Id = matches.Count;
    match.BoughtCoinCount = ChosenCoinCount;
    match.CoinCountLeft = ChosenCoinCount;
    match.CoinDenomination = ChosenCoinDenomination;

    Coin.ResetCount();
    
    // With a null count or denomination the check always passes. Only an affordable match is
    // added, so a refused start leaves CurrentMatch as it was.
    if (user.CanAffordToPlay(ChosenCoinCount, ChosenCoinDenomination))
    {
      matches.Add(match);
      // If a match is running it is ended first, and the new one starts only from the callback
      // passed along with MatchEnded.
      if (matchIsActive)
      {
        OnMatchEnded(new ActionEventArgs(() =>
        {
          OnMatchStarted(EventArgs.Empty);
        }));
      }
      else
      {
        OnMatchStarted(EventArgs.Empty);      
      }
    }  
    else
    {
      Debug.LogWarning("Out of coins. Bet size : " + ChosenCoinCount * ChosenCoinDenomination + "; MoneyCount = " + user.MoneyCount);
    }
  }
  
  public void InitPauseMode(float waitUntillStopTime, Func<bool> stopCheck)
  {
    matchCurrTimeAfterLastAction = 0.0f;
    matchWaitTillStop = waitUntillStopTime;
    matchStopCheck = stopCheck;
  }
  
  public void ResetPauseMode()
  {
    matchWaitTillStop = 0.0f;
    matchStopCheck = null;
  }
  
  /// <summary>
  /// MatchPaused fires only on a real change; calling this again while paused does nothing more.
  /// </summary>
  public void PauseCurrentMatch()
  {
    if (!IsPaused)
      OnMatchPause(EventArgs.Empty);
    
    IsPaused = true;
  }
  
  public void UnpauseCurrentMatch()
  {
    if (IsPaused) 
    {
      IsPaused = false;
      OnMatchUnpause(EventArgs.Empty);
    }
  }
  
  /// <summary>
  /// Reached only from Update's idle timer; the flag then halts the timer until UnstopCurrentMatch.
  /// </summary>
  void StopCurrentMatch()
  {
    if (!IsStopped)
      OnMatchStop(EventArgs.Empty);
    
    IsStopped = true;
  }
  
  public void UnstopCurrentMatch()
  {
    if (IsStopped)
    {
      IsStopped = false;
      OnMatchUnstop(EventArgs.Empty);
    }
  }
  
  /// <summary>
  /// Flags are set before match/start and the MatchStarted handlers run, so those handlers already
  /// see the match as active.
  /// </summary>
  protected virtual void OnMatchStarted(EventArgs e)
  {
    matchIsActive = true;
    startNewMatchAfterCoinsWillBeDestroyed = false;
    
    location.TriggerEvent("match/start");
    
    if (MatchStarted != null)
      MatchStarted(this, e);
  }
  
  /// <summary>
  /// MatchEnded handlers run before the match/end event, the reverse of the start order.
  /// </summary>
  protected virtual void OnMatchEnded(ActionEventArgs e)
  {
    matchIsActive = false;
    waitForCoinsToBeDestroyed = false;
    
    if (MatchEnded != null)
      MatchEnded(this, e);
    
    location.TriggerEvent("match/end");
  }
  
  protected virtual void OnCoinDropped(CoinDropEventArgs e)
  {
    if (CoinDropped != null)
      CoinDropped(this, e);
  }
  
  protected virtual void OnBetWasSet(EventArgs e)
  {
    if (BetWasSet != null)
      BetWasSet(this, e);
  }
  
  protected virtual void OnMatchPause(EventArgs e)
  {
    if (MatchPaused != null)
      MatchPaused(this, e);
    
    location.TriggerEvent("match/pause");
  }
  
  protected virtual void OnMatchUnpause(EventArgs e)
  {
    if (MatchUnpaused != null)
      MatchUnpaused(this, e);
    
    location.TriggerEvent("match/unpause");
  }
  
  protected virtual void OnMatchStop(EventArgs e)
  {
    if (MatchStopped != null)
      MatchStopped(this, e);
    
    location.TriggerEvent("match/stop");
  }
  
  protected virtual void OnMatchUnstop(EventArgs e)
  {
    if (MatchUnstopped != null)
      MatchUnstopped(this, e);
    
    location.TriggerEvent("match/unstop");
  }
}
