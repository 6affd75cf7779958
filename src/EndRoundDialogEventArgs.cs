/*
 * Carries the end-of-round dialog type to show and hide handlers.
 */
using System;

public class EndRoundDialogEventArgs : EventArgs
{
    public EndRoundDialogType round_type;

    public EndRoundDialogEventArgs(EndRoundDialogType type)
    {
        round_type = type;
    }
}
