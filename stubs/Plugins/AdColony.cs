// Stand-in for AdColony, an ad service: every ad is available and plays to the end, unless a test
// makes the next one unavailable or the next rewarded one fail.
using System;

public static class AdColony
{
    public static Action<bool, string, int> OnV4VCResult;

    /// <summary>Set only by a test: the next availability check answers false.</summary>
    public static bool nextAdUnavailable;

    /// <summary>Set only by a test: the next rewarded ad reports failure.</summary>
    public static bool nextAdFails;

    public static void Configure(string appVersion, string appId, string[] zoneIds)
    {
        Console.WriteLine("AdColony configured for " + appId);
    }

    public static bool IsV4VCAvailable(string zoneId) => IsVideoAvailable(zoneId);

    public static bool IsVideoAvailable(string zoneId)
    {
        bool available = !nextAdUnavailable;
        nextAdUnavailable = false;
        return available;
    }

    public static void ShowV4VC(bool showPopup, string zoneId)
    {
        bool success = !nextAdFails;
        nextAdFails = false;
        Console.WriteLine("AdColony rewarded ad " + zoneId + (success ? " played" : " failed"));
        OnV4VCResult?.Invoke(success, zoneId, success ? 1 : 0);
    }

    public static void ShowVideoAd(string zoneId)
    {
        Console.WriteLine("AdColony video ad " + zoneId + " played");
    }
}
