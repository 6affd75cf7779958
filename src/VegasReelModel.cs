/*
 * Models one slot reel: a visible window of symbols fed from a configured strip, a picked result,
 * and a Default/Active/Win state machine driven by a countdown timer. ConfigureReelQueue, called
 * by the parent VegasReelManager, turns symbol ids into a feed queue and moves the first three
 * into the window. Selecting a symbol beyond the window's second slot shifts the window by one,
 * and the dropped symbol goes to the back of the feed. RotateReel clears the pick and marks the
 * reel rotating, PickSymbol records the current symbol and ends rotation, and
 * StartActivationProcess starts a timer whose expiry puts the symbol back. Changes are published
 * as C# events and location events.
 */
using MonsterLove.StateMachine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VegasReelModel : MonoBehaviour, IBoardDynamicElement
{
    /// <summary>
    /// The MonsterLove state machine binds methods named after a state, such as Win_Enter and
    /// Win_Exit.
    /// </summary>
    public enum States
    {
        Default,
        Active,
        Win
    }

    public int Id;

    public float MotorRotationSpeed { get; private set; }

    /// <summary>
    /// Visible window of symbols, oldest first.
    /// </summary>
    private Queue<SymbolType> symbolQueue;
    /// <summary>
    /// Feed of upcoming symbols; once the reel is configured, symbols leaving the window are
    /// appended back here, so the strip cycles.
    /// </summary>
    private Queue<SymbolType> systemSymbolQueue;

    /// <summary>
    /// Public copy kept in step with CurrentSymbol by its setter.
    /// </summary>
    public SymbolType m_currentSymbol;
    private SymbolType _currentSymbol;
    /// <summary>
    /// The setter acts only on change, so setting the same symbol twice neither shifts the window
    /// nor raises SymbolSelected.
    /// </summary>
    public SymbolType CurrentSymbol
    {
        get
        {
            return _currentSymbol;
        }
        private set
        {
            if (_currentSymbol != value)
            {
                _currentSymbol = value;
                m_currentSymbol = value;
                OnSymbolSelect(value);
            }
        }
    }

    /// <summary>
    /// Public copy kept in step with PickedSymbol by its setter.
    /// </summary>
    public SymbolType m_pickedSymbol;
    private SymbolType _pickedSymbol;
    /// <summary>
    /// Only a change reaches OnSymbolPick, and None means nothing is picked.
    /// </summary>
    public SymbolType PickedSymbol
    {
        get
        {
            return _pickedSymbol;
        }
        private set
        {
            if (_pickedSymbol != value)
            {
                _pickedSymbol = value;
                m_pickedSymbol = value;
                OnSymbolPick(value);
            }
        }
    }

    private bool isRotating;
    public bool IsRotating { get { return isRotating; } }

    private VegasReelManager reelManager;

    private bool isReelQueueConfigured;

    private Location location;

    /// <summary>
    /// Backing field of CurrTimer, written directly where the change handler must be skipped or
    /// forced.
    /// </summary>
    private float _currTimer;

    private StateMachine<States> fsm;

    /// <summary>
    /// Set by EndWork and cleared by BeginWork; while set, the countdown in Update stops.
    /// </summary>
    private bool isPaused;

    #region events
    public event EventHandler ReelConfigured;
    public event EventHandler<ReelEventArgs> SymbolAdded;
    public event EventHandler<ReelEventArgs> SymbolRemoved;
    public event EventHandler<WinEventArgs> SelectedSymbolStartWin;
    public event EventHandler<WinEventArgs> SelectedSymbolEndWin;
    public event EventHandler<ReelEventArgs> SymbolSelected;
    public event EventHandler<ReelEventArgs> SymbolPicked;
    public event EventHandler<ReelEventArgs> SymbolPutBack;
    public event EventHandler ReelRotateStarted;
    public event EventHandler ReelRotateEnded;
    public event EventHandler PauseReel;
    public event EventHandler ResumeReel;
    #endregion

    void Awake()
    {
        location = Location.Instance;
        reelManager = GetComponentInParent<VegasReelManager>();

        symbolQueue = new Queue<SymbolType>();
        systemSymbolQueue = new Queue<SymbolType>();

        After_Awake();
    }

    public void ConfigureReelQueue(int[] queue, float rotationSpeed)
    {
        MotorRotationSpeed = rotationSpeed;

        systemSymbolQueue.Clear();

        foreach (var symbolId in queue)
        {
            systemSymbolQueue.Enqueue(reelManager.GetSymbolById(symbolId));
        }

        // Recycling in RemoveFirstSymbol happens only once the strip has at least one symbol.
        isReelQueueConfigured = systemSymbolQueue.Count > 0;

        // Strips of three or more fill the window with their first three symbols; shorter strips
        // leave the window as it was.
        if (systemSymbolQueue.Count > 2)
        {
            AddSymbol(systemSymbolQueue.Dequeue());
            AddSymbol(systemSymbolQueue.Dequeue());
            AddSymbol(systemSymbolQueue.Dequeue());
        }

        OnReelConfigure();
    }

    public void PickSymbol()
    {
        // The location event is raised before PickedSymbol changes, with the symbol as an int and
        // the reel Id.
        location.TriggerEvent("slot/picksymbol", (int)CurrentSymbol, Id);
        // If CurrentSymbol is None the value does not change, so no pick events fire and the reel
        // stays marked as rotating.
        PickedSymbol = CurrentSymbol;
    }

    public void PutBackSymbol()
    {
        PickedSymbol = SymbolType.None;
    }

    public void RotateReel()
    {
        // Clearing the pick first moves a picked reel to Default and fires the put-back events
        // before rotation starts.
        PutBackSymbol();
        OnReelRotateStart();
    }

    public VegasReelManager GetReelManager()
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
        // Searches the window from index 1; when the selected symbol sits past index 1 the window
        // advances by one. An empty queue leaves the window unchanged.
        var index = symbolQueue.ToList().IndexOf(symbol, Mathf.Min(1, symbolQueue.Count));
        // For example, window [A, B, C] with C selected: A leaves and the next feed symbol is
        // appended, giving [B, C, next].
        if (index > 1)
        {
            RemoveFirstSymbol();

            AddSymbol(GetNextSymbol());
        }

        if (SymbolSelected != null)
        {
            SymbolSelected(this, new ReelEventArgs(symbol));
        }
    }

    private void OnSymbolAdd(SymbolType symbol)
    {
        if (SymbolAdded != null)
        {
            SymbolAdded(this, new ReelEventArgs(symbol));
        }
    }

    private void OnSymbolRemove(SymbolType symbol)
    {
        if (SymbolRemoved != null)
        {
            SymbolRemoved(this, new ReelEventArgs(symbol));
        }
    }

    private void OnSymbolPick(SymbolType symbol)
    {
        // The state changes before any event fires, so listeners see Default on a put-back and
        // Active on a pick.
        Before_OnSymbolPick(symbol == SymbolType.None ? States.Default : States.Active);

        if (symbol != SymbolType.None)
        {
            location.TriggerEvent("slot/symbolpicked", (int)symbol, Id);
            // Only a real pick ends rotation; a put-back leaves isRotating as it is.
            OnReelRotateEnd();

            if (SymbolPicked != null)
            {
                SymbolPicked(this, new ReelEventArgs(symbol));
            }
        }
        else
        {
            location.TriggerEvent("slot/symbolputback", -1, Id);

            if (SymbolPutBack != null)
            {
                SymbolPutBack(this, new ReelEventArgs(symbol));
            }
        }
    }

    private void OnReelConfigure()
    {
        if (ReelConfigured != null)
        {
            ReelConfigured(this, EventArgs.Empty);
        }
    }

    private void OnSelectedSymbolStartWin(int winId)
    {
        if (SelectedSymbolStartWin != null)
        {
            SelectedSymbolStartWin(this, new WinEventArgs(winId));
        }
    }

    private void OnSelectedSymbolEndWin(int winId)
    {
        if (SelectedSymbolEndWin != null)
        {
            SelectedSymbolEndWin(this, new WinEventArgs(winId));
        }
    }

    private void OnReelRotateStart()
    {
        isRotating = true;

        if (ReelRotateStarted != null)
        {
            ReelRotateStarted(this, EventArgs.Empty);
        }
    }

    private void OnReelRotateEnd()
    {
        isRotating = false;

        if (ReelRotateEnded != null)
        {
            ReelRotateEnded(this, EventArgs.Empty);
        }
    }

    private SymbolType GetNextSymbol()
    {
        // The configured strip is used first.
        if (systemSymbolQueue.Count > 0)
        {
            return systemSymbolQueue.Dequeue();
        }

        int iteration = 0;

        // When the feed is empty, it makes up to 25 tries of Range(1, 9), which with integers
        // gives 1 to 8, and keeps only a symbol not already in the window; if all 25 tries fail,
        // None is appended.
        while (iteration++ < 25)
        {
            var symbol = (SymbolType)UnityEngine.Random.Range(1, 9);
            if (!symbolQueue.Contains(symbol))
            {
                return symbol;
            }
        }

        return SymbolType.None;
    }

    public float CurrTimer
    {
        get
        {
            return _currTimer;
        }
        // Change-only, so the handler fires once when the countdown reaches 0 and not on each
        // later frame.
        private set
        {
            if (_currTimer != value)
            {
                _currTimer = value;
                OnCurrentTimerChange();
            }
        }
    }

    public bool IsWinning
    {
        get
        {
            return fsm.State == States.Win;
        }
    }

    private void After_Awake()
    {
        fsm = StateMachine<States>.Initialize(this, States.Default);
    }

	void Update()
	{
        if (!isPaused)
        {
            // Clamped to 0..999; once the timer is at 0, later frames set the same value and
            // nothing fires.
            CurrTimer = Mathf.Clamp(CurrTimer - Time.deltaTime, 0, 999);
        }
	}

    private void OnCurrentTimerChange()
    {
        // A Win expiry moves to Active first, which fires Win_Exit and SelectedSymbolEndWin; the
        // put-back then clears the pick, returning the state to Default when a symbol was picked.
        if (CurrTimer == 0)
        {
            if (fsm.State == States.Win)
            {
                fsm.ChangeState(States.Active);
            }
            PutBackSymbol();
        }
    }

    private void Before_OnSymbolPick(States state)
    {
        fsm.ChangeState(state);
    }

    public void StartActivationProcess(float animationTime, bool isWinning)
    {
        fsm.ChangeState(isWinning ? States.Win : States.Active);
        // Forcing -1 makes the next assignment a change even when animationTime equals the old
        // timer, so the handler always runs; with the 0 used for losing spins, the timer expires
        // at once and the symbol is put back within this call.
        _currTimer = -1;
        CurrTimer = animationTime;
    }

    private void Default_Enter()
    {
        // Written without the setter, so entering Default does not run OnCurrentTimerChange again.
        _currTimer = 0;
    }

    private void Win_Enter()
    {
        // The win id passed on start and end is 1.
        OnSelectedSymbolStartWin(1);
    }

    private void Win_Exit()
    {
        OnSelectedSymbolEndWin(1);
    }

    public bool IsActive
    {
        get
        {
            return fsm.State != States.Default;
        }
    }

    public void BeginWork()
    {
        // Reels inactive in the hierarchy ignore pause and resume.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        isPaused = false;

        if (ResumeReel != null)
        {
            ResumeReel(this, EventArgs.Empty);
        }
    }

    public void EndWork()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        isPaused = true;

        if (PauseReel != null)
        {
            PauseReel(this, EventArgs.Empty);
        }
    }
}
