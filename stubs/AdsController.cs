// Stand-in for the ad network and the Firebase set-up: it prints what would be shown. The rewarded
// video counts as watched unless a test's own call sets RewardedVideoFails.
using System;
using Firebase;

public class AdsController
{
    public static AdsController Instance { get; private set; }
    public static FirebaseApp FirebaseInstanse { get; private set; }
    public static bool RewardedVideoFails;

    public static void Load()
    {
        Instance = new AdsController();
        FirebaseInstanse = FirebaseApp.DefaultInstance;
    }

    public void ShowBanner() { Console.WriteLine("ad: banner shown"); }
    public void DestroyBanner() { Console.WriteLine("ad: banner removed"); }
    public void ShowInterstitial() { Console.WriteLine("ad: interstitial shown"); }

    public void ShowRewardedVideo(Action onWatched, Action onFailed)
    {
        Console.WriteLine(RewardedVideoFails ? "ad: rewarded video failed" : "ad: rewarded video watched");
        (RewardedVideoFails ? onFailed : onWatched)();
    }
}
