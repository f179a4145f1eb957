// Stand-in for the AppLovin ad SDK (not the real one): it shows no ads, it prints what would show.
using System;

public static class AppLovin
{
    public static void InitializeSdk() => Console.WriteLine("ads: SDK started");
    public static void ShowInterstitial() => Console.WriteLine("ads: interstitial shown");
}
