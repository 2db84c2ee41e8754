using UnityEngine;

/// <summary>
/// Bridge to the phone's native side, which shows ads between runs and is not in this code. In
/// test mode each hook answers at once by sending its callback to the object kept.
/// </summary>
public static class NativeHandler
{
    private static GameObject callbackTarget;

    public static void EnableTestMode(GameObject target)
    {
        callbackTarget = target;
    }

    public static void OnGameEnter()
    {
        callbackTarget.SendMessage("OnGameEnterCallback");
    }

    public static void OnGameBreak()
    {
        callbackTarget.SendMessage("OnGameBreakCallback");
    }

    public static void OnGameExit()
    {
        callbackTarget.SendMessage("OnGameExitCallback");
    }
}
