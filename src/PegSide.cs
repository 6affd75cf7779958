/// <summary>
/// The side a peg's shadow falls to; Right flips the shadow sprite.
/// </summary>
public enum PegSide
{
    Left,
    Right
}
