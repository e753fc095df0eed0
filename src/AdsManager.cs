/*
 * Wraps Unity Ads: Start initializes it with the global ID on supported platforms, ShowAd plays
 * the default ad, and ShowRewardedAd plays a zone's ad and, once the viewer finishes it, grants
 * the chosen asset through DataManager. The asset type is held in a field until the result
 * callback.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;

public class AdsManager : SingletonMono<AdsManager>
{
    public string zoneId;
    AssetType rewardType;

    // Use this for initialization
    void Start()
    {
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(Global.UNITYADS_ID);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowAd()
    {
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
        }
    }

    public void ShowRewardedAd(AssetType rewardType)
    {
        // An empty zone id is turned into null so that IsReady and Show fall back to the default
        // placement.
        if (string.IsNullOrEmpty(zoneId))
            zoneId = null;

        if (Advertisement.IsReady(zoneId))
        {
            this.rewardType = rewardType;
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show(zoneId, options);
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                // Jewel rewards are tagged AD1View and every other asset AD2View, while the amount
                // always comes from GetAmountForAD.
                if (rewardType == AssetType.Jewel)
                    Singleton<DataManager>.Instance.IncreaseAsset(rewardType,
                        DataManager.GetAmountForAD(rewardType), AssetGainReason.AD1View);
                else
                    Singleton<DataManager>.Instance.IncreaseAsset(rewardType,
                        DataManager.GetAmountForAD(rewardType), AssetGainReason.AD2View);
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
