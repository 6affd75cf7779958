/// <summary>
/// Owns the pegs below it: each Peg registers itself in Start and reports every coin hit.
/// </summary>
public interface IPegGroupManager
{
    /// <summary>
    /// Takes the peg into the group and puts it in its starting state.
    /// </summary>
    void AddPeg(Peg peg);

    /// <summary>
    /// Applies a coin hit to the peg: its new state, material and sound.
    /// </summary>
    void BumpPeg(ref Peg peg, Coin coin);

    /// <summary>
    /// Pushes the group's active pegs out of sight, to drop back in on the next FullRestart.
    /// </summary>
    void HidePegs();
}
