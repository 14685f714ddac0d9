// Stand-in for the mobile-ads plug-in script: inert, shows no ads.
public class GoogleMobileAdsAPIScript
{
	private static GoogleMobileAdsAPIScript instance;

	public static GoogleMobileAdsAPIScript Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GoogleMobileAdsAPIScript();
			}
			return instance;
		}
	}

	public void RequestBanner(string adUnitId)
	{
	}
}
