// Stand-ins for the Chartboost and Heyzap ad SDKs: ad services are not rebuilt here. Each call writes
// one line saying what was asked; no ad is fetched or shown.
using System;

namespace ChartboostSDK {
	public class CBLocation {
		public static readonly CBLocation Default = new CBLocation("Default");
		readonly string name;
		CBLocation(string name) { this.name = name; }
		public override string ToString() { return name; }
	}

	public static class CBExternal {
		public static void showInterstitial(CBLocation location) { Console.WriteLine("Chartboost stand-in: interstitial asked for at " + location + "; no ad shown"); }
	}
}

public static class HeyzapAds {
	public const int FLAG_NO_OPTIONS = 1;
	public static void start(string publisherId, int flags) { Console.WriteLine("Heyzap stand-in: start asked with publisher id '" + publisherId + "'"); }
}

public static class HZInterstitialAd {
	public static void fetch(string tag) { Console.WriteLine("Heyzap stand-in: interstitial fetch asked for " + tag); }
	public static void show(string tag) { Console.WriteLine("Heyzap stand-in: interstitial show asked for " + tag + "; no ad shown"); }
}
