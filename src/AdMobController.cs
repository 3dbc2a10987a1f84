using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Holds the banner and the interstitial ad for every scene; made once at the start.
/// </summary>
public class AdMobController : MonoBehaviour
{
	public static AdMobController instansce;

	public BannerView bannerView;

	private InterstitialAd interstitial;

	void Awake()
	{
		instansce = this;
		DontDestroyOnLoad(this.gameObject);
		this.bannerView = new BannerView();
		this.interstitial = new InterstitialAd();
	}

	public void ShowBanner()
	{
		this.bannerView.Show();
	}

	public void ShowInterstitial()
	{
		this.interstitial.Show();
	}
}
