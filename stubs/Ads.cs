// Stand-ins for the ad services (AdMob interstitials, the ad handler and Unity Ads), which are not
// rebuilt here: they only print what would be loaded or shown, and fetch nothing.
using System;

public class AdmobAd {
	static readonly AdmobAd instance = new AdmobAd();
	public static AdmobAd Instance() { return instance; }
	public void LoadInterstitialAd(bool load) { Console.WriteLine("AdMob: interstitial loaded"); }
	public void ShowInterstitialAd() { Console.WriteLine("AdMob: interstitial shown"); }
}

public class AdsHandler {
	public static readonly AdsHandler Instance = new AdsHandler();
	public void LoadAd() { Console.WriteLine("AdsHandler: new ad loaded"); }
}

public static class UnityAdsHelper {
	public static void ShowAd() { Console.WriteLine("Unity Ads: ad shown"); }
}
