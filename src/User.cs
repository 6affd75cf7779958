/*
 * Holds the player's money and won totals, raising an event each time either value actually
 * changes, and decides whether a chosen bet is affordable.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;


public class MoneyEventArgs : EventArgs
{
  public MoneyEventArgs(int count)
  {
    Count = count;
  }

  public int Count { get; private set; }
}

public class User: Singleton<User>
{
  public event EventHandler<MoneyEventArgs> MoneyCountChanged;

  private int _moneyCount;
  /// <summary>
  /// Setting the same value raises nothing. A real change raises MoneyCountChanged and then clears
  /// SlowDownMoneyCounter.
  /// </summary>
  public int MoneyCount
  {
    get { return _moneyCount; }
    set
    {
      if (_moneyCount != value)
      {
        _moneyCount = value;
        OnMoneyCountChanged(new MoneyEventArgs(_moneyCount));
        SlowDownMoneyCounter = false;
      }
    }
  }


  public event EventHandler MoneyWonCountChangedManually;
  public event EventHandler<MoneyEventArgs> MoneyWonCountChanged;

  private int _moneyWonCount;
  /// <summary>
  /// Works like MoneyCount, raising MoneyWonCountChanged and then clearing SlowDownMoneyWonCounter
  /// only on a real change.
  /// </summary>
  public int MoneyWonCount 
  { 
    get { return _moneyWonCount; } 
    set {
      if (_moneyWonCount != value)
      {
        _moneyWonCount = value;
        OnMoneyWonCountChanged(new MoneyEventArgs(_moneyWonCount));
        SlowDownMoneyWonCounter = false;
      }
    }
  }

  public bool SlowDownMoneyCounter;
  public bool SlowDownMoneyWonCounter;
  public bool DelayMoneyWonCounter;
  
  /// <summary>
  /// With 10 coins of 5 the player needs a MoneyCount of at least 50. If either value is null the
  /// bet counts as affordable.
  /// </summary>
  public bool CanAffordToPlay(int? coinCount, int? coinDenomination)
  {
    bool canAfford = true;
    
    if (coinCount != null && coinDenomination != null)
    {
      int coinsValue = coinCount.Value * coinDenomination.Value;
      canAfford = MoneyCount >= coinsValue;
    }
    
    return canAfford;
  }

  /// <summary>
  /// Clears the delay flag before raising the event, so handlers already see it as false.
  /// </summary>
  public void UpdateMoneyWonCounterManually()
  {
    DelayMoneyWonCounter = false;
    
    if (MoneyWonCountChangedManually != null)
      MoneyWonCountChangedManually(this, EventArgs.Empty);
  }
  
  protected virtual void OnMoneyCountChanged(MoneyEventArgs e)
  {
    if (MoneyCountChanged != null)
      MoneyCountChanged(this, e);
  }
  
  protected virtual void OnMoneyWonCountChanged(MoneyEventArgs e)
  {
    if (MoneyWonCountChanged != null)
      MoneyWonCountChanged(this, e);
  }
}
