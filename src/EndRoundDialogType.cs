/// <summary>
/// The end-of-round dialogs. Win message Ids and dialog child names are matched to these names, and
/// a name's index in Enum.GetNames is taken as its value, so the values must run 0, 1, 2... in
/// order.
/// </summary>
public enum EndRoundDialogType
{
    None = 0,
    Lose = 1,
    small_win = 2,
    Win = 3
}
