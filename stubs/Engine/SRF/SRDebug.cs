// Stand-in for SRDebugger (the global SRDebug class): Init starts the debug console service once.
using UnityEngine;

public static class SRDebug
{
    public const string Version = "stand-in";

    static SRDebug() { World.resetHooks.Add(() => IsInitialized = false); }

    public static bool IsInitialized { get; private set; }

    public static void Init()
    {
        if (IsInitialized) return;
        IsInitialized = true;
        Debug.Log("[SRDebugger] Initialized");
    }
}
