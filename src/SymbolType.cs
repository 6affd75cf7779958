/// <summary>
/// The reel symbols. The names are the location's icon names, lower case without spaces; Bonus
/// stands in for any symbol.
/// </summary>
public enum SymbolType
{
    None = 0,
    Cherry = 1,
    Lemon = 2,
    Orange = 3,
    Plum = 4,
    Bell = 5,
    Bar = 6,
    Seven = 7,
    Bonus = 8
}
