// Stand-in for the Vungle ads plug-in: no ad network here, so an ad plays at once and raises
// onAdFinishedEvent.
using System;
using System.Collections.Generic;

public static class Vungle
{
    public static event Action onAdFinishedEvent;

    public static void playAdWithOptions(Dictionary<string, object> options)
    {
        UnityEngine.Debug.Log("[Vungle] ad played");
        onAdFinishedEvent?.Invoke();
    }
}
