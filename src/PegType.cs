/// <summary>
/// What a peg is when the board starts. The value is the peg's starting State: Solid pegs stay
/// for good, the others take that many coin hits to clear.
/// </summary>
public enum PegType
{
    Solid = -1,
    OneHit = 1,
    TwoHits = 2,
    ThreeHits = 3
}
