using MonsterLove.StateMachine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ReelEventArgs : EventArgs
{
    public SymbolType symbol;
    
    public ReelEventArgs(SymbolType symbol)
    {
        this.symbol = symbol;
    }
}

public class WinEventArgs : EventArgs
{
    public int winId;

    public WinEventArgs(int id)
    {
        winId = id;
    }
}

/// <summary>
/// Model for reel.
/// </summary>
public class ReelModel : MonoBehaviour, IBoardDynamicElement
{
    public int Id;

    [HideInInspector]
    public Coin ActivationCoin;

    private float displayTime;
    private float warningTime;
    private float addTime;

    public SymbolType m_currentSymbol;

    private SymbolType _currentSymbol;
    public SymbolType m_pickedSymbol;
    private SymbolType _pickedSymbol;

    private Queue<SymbolType> symbolQueue = new Queue<SymbolType>();
    private Queue<SymbolType> systemSymbolQueue = new Queue<SymbolType>();

    public int BetSize { get; private set; }
    public int BetCoinCount { get; private set; }
    public float MotorRotationSpeed { get; private set; }

    ReelManager reelManager;
    private bool isReelQueueConfigured;

    private Location location;

    public event EventHandler ReelConfigured;

    public event EventHandler<ReelEventArgs> SymbolAdded;
    public event EventHandler<ReelEventArgs> SymbolRemoved;

    public event EventHandler SelectedSymbolTimeAdded;

    public event EventHandler SelectedSymbolStartWarn;
    public event EventHandler SelectedSymbolEndWarn;
    public event EventHandler<WinEventArgs> SelectedSymbolStartWin;
    public event EventHandler<WinEventArgs> SelectedSymbolEndWin;

    public event EventHandler<ReelEventArgs> SymbolSelected;
    public event EventHandler<ReelEventArgs> SymbolPicked;
    public event EventHandler<ReelEventArgs> SymbolPutBack;

    public event EventHandler PauseReel;
    public event EventHandler ResumeReel;

    public SymbolType CurrentSymbol
    {
        get
        {
            return _currentSymbol;
        }
        private set
        {
            // Setting the same symbol again raises no selection and does not rotate the queue.
            if (_currentSymbol != value)
            {
                _currentSymbol = value;
                m_currentSymbol = value;
                OnSymbolSelect(value);
            }
        }
    }

    public SymbolType PickedSymbol
    {
        get
        {
            return _pickedSymbol;
        }
        private set
        {
            // Repeated picks of the same symbol only add bet and time; the state change and pick
            // events fire only when the value changes.
            if (_pickedSymbol != value)
            {
                _pickedSymbol = value;
                m_pickedSymbol = value;
                OnSymbolPick(value);
            }
        }
    }
   
    private void Awake()
    {
        location = Location.Instance;
        reelManager = GetComponentInParent<ReelManager>();
        After_Awake(); // OnAwake initialize Fsm.
    }

    public void ConfigureReelQueue(int[] queue, float rotationSpeed, float displayTime, float warningTime, float addTime)
    {
        MotorRotationSpeed = rotationSpeed;
        this.displayTime = displayTime;
        this.warningTime = warningTime;
        this.addTime = addTime;

        // Reconfiguring drops the old predefined queue but keeps symbols already in the visible
        // symbolQueue.
        systemSymbolQueue?.Clear();

        foreach (var symbolId in queue)
        {
            // Unknown ids become the enum's zero value via GetSymbolById.
            systemSymbolQueue.Enqueue(reelManager.GetSymbolById(symbolId));
        }

        // When configured, removed symbols are recycled to the back of the system queue so a
        // predefined sequence repeats.
        isReelQueueConfigured = systemSymbolQueue.Count > 0;

        // Predefined queue exist.
        if (systemSymbolQueue.Count > 2)
        {
            AddSymbol(systemSymbolQueue.Dequeue());
            AddSymbol(systemSymbolQueue.Dequeue());
            AddSymbol(systemSymbolQueue.Dequeue());
        }

        OnReelConfigure();
    }

    public void PickSymbol(Coin coin)
    {
        ActivationCoin = coin;
        // Bets accumulate across coins until a Default, Win or Win3 exit clears them.
        BetSize += coin.Denomination;
        BetCoinCount++;
        location.TriggerEvent("slot/picksymbol", (int)CurrentSymbol, Id, 0f, coin);
        // Time must be added before PickedSymbol changes the state, since the amount depends on
        // whether the reel was still in Default.
        Before_PickSymbol(); // Adds display time according to the current state.

        PickedSymbol = CurrentSymbol;
    }

    public void PutBackSymbol()
    {
        PickedSymbol = SymbolType.None;
    }

    public ReelManager GetReelManager()
    {
        return reelManager;
    }

    public void UpdateCurrentSymbol(SymbolType symbol)
    {
        CurrentSymbol = symbol;
    }

    private void AddSymbol(SymbolType symbol)
    {
        symbolQueue.Enqueue(symbol);
        OnSymbolAdd(symbol);
    }

    private void RemoveFirstSymbol()
    {
        var symbol = symbolQueue.Dequeue();
        OnSymbolRemove(symbol);

        if (isReelQueueConfigured)
        {
            systemSymbolQueue.Enqueue(symbol);
        }
    }

    private void OnSymbolSelect(SymbolType symbol)
    {
        // Searching from index 1 skips the head; reaching the third slot or later rotates one
        // symbol out and one in. A symbol not found after the head, or an empty queue, leaves the
        // queue unchanged.
        var index = symbolQueue.ToList().IndexOf(symbol, Mathf.Min(1, symbolQueue.Count));
        if (index >= 2)
        {
            RemoveFirstSymbol();
            AddSymbol(GetNextSymbol());
        }

        SymbolSelected?.Invoke(this, new ReelEventArgs(symbol));
    }

    private void OnSymbolAdd(SymbolType symbol)
    {
        SymbolAdded?.Invoke(this, new ReelEventArgs(symbol));
    }

    private void OnSymbolRemove(SymbolType symbol)
    {
        SymbolRemoved?.Invoke(this, new ReelEventArgs(symbol));
    }

    private void OnSymbolPick(SymbolType symbol)
    {
        Before_OnSymbolPick(symbol == SymbolType.None ? States.Default : States.Active);
        if (symbol != SymbolType.None)
        {
            location.TriggerEvent("slot/symbolpicked", (int)symbol, Id, 0f, ActivationCoin);
            SymbolPicked?.Invoke(this, new ReelEventArgs(symbol));
        }
        else
        {
            location.TriggerEvent("slot/symbolputback", -1, Id);
            SymbolPutBack?.Invoke(this, new ReelEventArgs(symbol));
        }
    }

    private void OnReelConfigure()
    {
        ReelConfigured?.Invoke(this, EventArgs.Empty);
    }

    private void OnSelectedSymbolStartWarn()
    {
        SelectedSymbolStartWarn?.Invoke(this, EventArgs.Empty);
    }

    private void OnSelectedSymbolEndWarn()
    {
        SelectedSymbolEndWarn?.Invoke(this, EventArgs.Empty);
    }

    private void OnSelectedSymbolStartWin(int winId)
    {
        SelectedSymbolStartWin?.Invoke(this, new WinEventArgs(winId));
    }

    private void OnSelectedSymbolEndWin(int winId)
    {
        SelectedSymbolEndWin?.Invoke(this, new WinEventArgs(winId));
    }

    private void OnSelectedSymbolTimeAdd()
    {
        SelectedSymbolTimeAdded?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Gets the next symbol availble for queue.
    /// </summary>
    /// <returns></returns>
    private SymbolType GetNextSymbol()
    {
        if (systemSymbolQueue.Count > 0)
        {
            return systemSymbolQueue.Dequeue();
        }

        // Random fallback tries up to 25 times to pick a value from 1 to 8 not already visible; if
        // all fail, None is queued.
        for (var iter = 0; iter < 25; iter++)
        {
            var rndSymbol = (SymbolType)UnityEngine.Random.Range(1, 9);
            if (!symbolQueue.Contains(rndSymbol))
            {
                return rndSymbol;
            }
        }
        return SymbolType.None;
    }


    #region State machine 


    /// <summary>
    /// The current reel display timer.
    /// </summary>
    public float CurrDisplayTimer
    {
        get
        {
            return _currDisplayTimer;
        }
        private set
        {
            if (_currDisplayTimer != value)
            {
                _currDisplayTimer = value;
                OnCurrentDisplayTimerChange();
            }

        }
    }

    /// <summary>
    /// Indicates if a winning process is in progress.
    /// </summary>
    public bool IsWinning
    {
        get
        {
            return fsm.State == States.Win || fsm.State == States.Win3;
        }
    }

    /// <summary>
    /// Indicates if a winning process Was in progress (after the winning is over).
    /// </summary>
    public bool WasWinning
    {
        get
        {
            return fsm.LastState == States.Win || fsm.LastState == States.Win3;
        }
    }

    /// <summary>
    /// the fsm instance val.
    /// </summary>
    private StateMachine<States> fsm;

    /// <summary>
    /// the remaining time for win animation.
    /// </summary>
    private float currWinTimer;
    private float _currDisplayTimer;

    private bool isPaused;

    /// <summary>
    /// Be call automatic on OnAwake().
    /// </summary>
	void After_Awake()
    {
        fsm = StateMachine<States>.Initialize(this, States.Default);
    }

    void Update()
    {
        if (!isPaused)
        {
            currWinTimer = Mathf.Clamp(currWinTimer - Time.deltaTime, 0, 999);
            CurrDisplayTimer = Mathf.Clamp(CurrDisplayTimer - Time.deltaTime, 0, 999);
        }
    }


    //Whenever the property changes, call this
    void OnCurrentDisplayTimerChange()
    {
        // Win timeout.
        if (currWinTimer == 0)
        {
            if (fsm.State == States.Win || fsm.State == States.Win3)
            {
                fsm.ChangeState(States.Active);
            }
        }
        // Go to warn state.
        if (CurrDisplayTimer <= warningTime && CurrDisplayTimer > 0 && fsm.State == States.Active)
        {
            fsm.ChangeState(States.Warning);
        }
        // Go to active state.
        if (CurrDisplayTimer > warningTime && fsm.State == States.Warning)
        {
            fsm.ChangeState(States.Active);
        }
        // Display timeout.
        if (CurrDisplayTimer == 0)
        {
            if (fsm.State == States.Warning)
            {
                fsm.ChangeState(States.Active);
            }
            // When display time runs out the pick is cleared, which moves the reel to Default and
            // raises SymbolPutBack.
            PutBackSymbol();
        }
    }


    public enum States
    {
        Default,
        Active,
        Warning,
        Win,
        Win3
    }

    /// <summary>
    /// Indicates if the reel is active.
    /// </summary>
    public bool IsActive
    {
        get
        {
            return fsm != null && fsm.State != States.Default;
        }
    }

    private void Before_PickSymbol()
    {
        var currentState = fsm.State;

        // A first pick gets the full display time, later picks get the add time,
        // and in Win3 state no time is added.
        float add = currentState == States.Default ? displayTime : addTime;
        // No time is added during a three-match win.
        add = currentState == States.Win3 ? 0 : add;

        CurrDisplayTimer += add;
        if (currentState != States.Default && add > 0)
        {
            OnSelectedSymbolTimeAdd();
        }
    }

    /// <summary>
    /// Change state by the picked symbol.
    /// </summary>
    private void Before_OnSymbolPick(States state)
    {
        // Change the state by picket symbol event.
        fsm.ChangeState(state);
    }

    /// <summary>
    /// Start the winning process.
    /// </summary>
    /// <param name="winAnimationTime">The win animation time.</param>
    /// <param name="isMatch3Win">Indicates if the win is of 3 in a row.</param>
    public void StartWinProcess(float winAnimationTime, bool isMatch3Win)
    {
        fsm.ChangeState(isMatch3Win ? States.Win3 : States.Win);

        // A two-match win keeps the symbols shown for a further full display time after the
        // animation; a three-match win shows only for the animation.
        float extraAdd = isMatch3Win ? 0 : displayTime;
        currWinTimer = winAnimationTime;
        // Setting the backing field to -1 makes the next assignment register as a change even if
        // the value is equal, so the timer checks run.
        _currDisplayTimer = -1; // Prevent inner check.
        CurrDisplayTimer = winAnimationTime + extraAdd;
    }

    // At Default state, reel display timer is not running and the symbol can be picked.
    void Default_Enter()
    {
        BetSize = 0;
        BetCoinCount = 0;
        CurrDisplayTimer = 0;
    }

    // At Warning state, reel display timer is about to run out.
    void Warning_Enter()
    {
        OnSelectedSymbolStartWarn();
    }

    void Warning_Exit()
    {
        OnSelectedSymbolEndWarn();
    }

    // At Active state, reel display timer is running.
    void Active_Enter() { }

    // At Win state, the win animation is running.
    void Win_Enter()
    {
        OnSelectedSymbolStartWin(1);
    }

    void Win_Exit()
    {
        // Moving from Win straight into Win3 keeps the bet, which the larger win still needs.
        if (fsm.NextState != States.Win3)
        {
            BetSize = 0;
            BetCoinCount = 0;
        }

        OnSelectedSymbolEndWin(1);
    }

    // At Win3 state, the win animation of 3 in a row is running.
    void Win3_Enter()
    {
        OnSelectedSymbolStartWin(3);
    }

    void Win3_Exit()
    {
        BetSize = 0;
        BetCoinCount = 0;

        OnSelectedSymbolEndWin(3);
    }

    public void BeginWork()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        isPaused = false;
        ResumeReel?.Invoke(this, EventArgs.Empty);
    }

    public void EndWork()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        isPaused = true;
        PauseReel?.Invoke(this, EventArgs.Empty);
    }

    #endregion
}
