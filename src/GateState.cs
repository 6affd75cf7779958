/// <summary>
/// Where the gate is in its open and close animations; a gate starts Closed.
/// </summary>
public enum GateState
{
    Closed,
    Opening,
    Opened,
    Closing
}
