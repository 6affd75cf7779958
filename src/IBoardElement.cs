/// <summary>
/// A board part that the board resets between rounds (Reset) and when the level or layout
/// changes (FullRestart). Implementations return at once while their object is inactive.
/// </summary>
public interface IBoardElement
{
    void Reset();

    void FullRestart();
}
