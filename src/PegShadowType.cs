/// <summary>
/// The shadow sprite a peg shows; the value indexes PegVisuals' shadow sprites.
/// </summary>
public enum PegShadowType
{
    Top = 0
}
