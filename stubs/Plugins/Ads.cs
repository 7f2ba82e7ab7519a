// Stand-in for the AdMob and Heyzap ad plugins: they log what they are asked; a requested interstitial arrives at once.
using System;

public enum AdMobBanner { SmartBannerLandscape }
public enum AdMobLocation { BottomCenter }

public static class AdMob
{
    public static event Action interstitialReceivedAdEvent;

    public static void createBanner(string phoneId, string tabletId, AdMobBanner type, AdMobLocation placement) =>
        Console.WriteLine("[AdMob] banner " + phoneId + " " + type + " " + placement);

    public static void destroyBanner() => Console.WriteLine("[AdMob] banner destroyed");

    public static void requestInterstital(string phoneId, string tabletId)
    {
        Console.WriteLine("[AdMob] interstitial requested " + phoneId);
        interstitialReceivedAdEvent?.Invoke();
    }

    public static void displayInterstital() => Console.WriteLine("[AdMob] interstitial shown");
}

public static class HeyzapAds
{
    public const int FLAG_NO_OPTIONS = 0;

    public static void start(string publisherId, int options) => Console.WriteLine("[Heyzap] started " + publisherId);
}

public static class HZInterstitialAd
{
    public static void show(string tag) => Console.WriteLine("[Heyzap] interstitial shown " + tag);
}
