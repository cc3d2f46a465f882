// Stand-in for the ad service that menu.cs calls: no ad is fetched or shown; the one shared object only
// records whether the banner is up and how many interstitials were asked for.
public class AdsManager
{
	internal static AdsManager instance;
	public bool bannerShown;
	public int interstitialsShown;

	public static AdsManager SharedObject() => instance ??= new AdsManager();

	public void ShowBanner() => bannerShown = true;

	public void HideBanner() => bannerShown = false;

	public void ShowInterstitialAd() => interstitialsShown++;
}
