// Stand-in for the in-app billing manager: no store here, so every purchase ends unpaid and runs its failure callbacks.
using System;
using UnityEngine;

public static class PurchaseManager
{
    /// <summary>Stand-in only: how many purchases were asked for (none is ever paid).</summary>
    public static int Attempts;

    static PurchaseManager() => EngineHost.OnReset += () => Attempts = 0;

    public static void BuyCrystalChestFromInstance(Action[] onSuccess, Action[] onFail)
    {
        Attempts++;
        Debug.Log("PurchaseManager: crystal chest not bought (no billing)");
        if (onFail == null) return;
        foreach (var action in onFail) action?.Invoke();
    }
}
