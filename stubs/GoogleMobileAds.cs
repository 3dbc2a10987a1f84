// A plain stand-in for the Google Mobile Ads service: it shows no ads and prints what it was asked to show.
using System;

namespace GoogleMobileAds.Api;

public class BannerView
{
	public void Show() => Console.WriteLine("Banner Show");
	public void Hide() => Console.WriteLine("Banner Hide");
}

public class InterstitialAd
{
	public void Show() => Console.WriteLine("Interstitial Show");
}
