// Stand-in for the ad service's manager, which is not rebuilt: there is no ad server, so no
// settings come and no ad shows. The remove-ads flags stay false unless a test sets them.
using System.Collections;
using UnityEngine;

public class GameAdManager
{
    public static GameAdManager Instance = new GameAdManager();
    public bool isShowRemoveAds;
    public bool isRemoveAds;
    public string userUrl = "http://localhost/user-agreement.html";
    public string privacyUrl = "http://localhost/privacy.html";

    public IEnumerator HttpRequest()
    {
        Debug.Log("GameAdManager.HttpRequest: 无广告服务，不取广告设置");
        yield break;
    }

    public void ShowExpressFullScreenVideoAd()
    {
        Debug.Log("GameAdManager.ShowExpressFullScreenVideoAd: 无广告服务，不显示广告");
    }

    public void ShowExpressRewardAd()
    {
        Debug.Log("GameAdManager.ShowExpressRewardAd: 无广告服务，不显示广告");
    }
}
