/// <summary>
/// A board part that moves while a match runs: BeginWork starts it, EndWork stops it. IsActive is
/// true while it is still busy, and the board waits for every element to be idle before pausing.
/// </summary>
public interface IBoardDynamicElement
{
    bool IsActive { get; }

    void BeginWork();

    void EndWork();
}
