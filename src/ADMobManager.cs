/*
 * Shows an AdMob banner ad at the bottom of the screen, but only when Init is called and the user
 * data's banner mode returns true; otherwise no banner appears.
 */
using UnityEngine;

using GoogleMobileAds.Api;

public class ADMobManager : SingletonMono<ADMobManager> {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Init()
    {
        if (Singleton<DataManager>.Instance.userData.GetBannerMode())
        {
            BannerView banner = new BannerView("YOUR_ADMOB_BANNER_AD_UNIT_ID", AdSize.Banner, AdPosition.Bottom);
            AdRequest request = new AdRequest.Builder().Build();
            banner.LoadAd(request);
            banner.Show();
        }
    }
}
