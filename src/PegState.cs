/// <summary>
/// The values of Peg.State: Solid for pegs that never clear, Disabled for cleared ones, otherwise
/// the hits still needed to clear the peg. Each matches the PegType of the same name.
/// </summary>
public enum PegState
{
    Solid = -1,
    Disabled = 0,
    OneHit = 1,
    TwoHits = 2,
    ThreeHits = 3
}
