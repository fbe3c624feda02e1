using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Shop row that pauses ads for a while after a finished rewarded video and shows the time
/// remaining.
/// </summary>
public class UIShopAdsItem : MonoBehaviour
{
    public UILabel contentLabel;
    public UILabel timeLeftLabel;

    private static Action<RewardVideoResult> vp;

    public ShopData shopData { get; private set; }

    private void OnEnable()
    {
        // The countdown coroutine stops whenever the object is disabled, so it is restarted on
        // every enable.
        StartCoroutine(UpdateTimeLeftLabel());
    }

    public void Ready(ShopData thatShopData)
    {
        shopData = thatShopData;
        var main = Singleton<GApp>.instance;
        contentLabel.text = main.dataManager.GetLang(shopData.contentKey);
    }

    public void OnClickShow()
    {
        var main = Singleton<GApp>.instance;
        main.adsManager.ShowAdPlacement((result) =>
        {
            // Only a finished video extends the pause; other results change nothing.
            if (RewardVideoResult.Finished == result)
            {
                long rejectAdsTime = main.settingManager.rejectAdsTime - GTools.GetUnixTimeStampUtc();
                // An expired pause restarts from now; an active one is extended, e.g. 300 seconds
                // left plus 900 gives 1200 seconds.
                rejectAdsTime =  (0 >= rejectAdsTime) ? GTools.GetUnixTimeStampUtc() : main.settingManager.rejectAdsTime;
                rejectAdsTime += 15 * 60;

                main.settingManager.SetRejectAdsTime(rejectAdsTime);
            }
        });
    }

    private IEnumerator UpdateTimeLeftLabel()
    {
        var main = Singleton<GApp>.instance;
        while (true)
        {
            long leftTime = main.settingManager.rejectAdsTime - GTools.GetUnixTimeStampUtc();
            if (0 >= leftTime)
            {
                timeLeftLabel.text = "00:00";
            }
            else
            {
                // Shows minutes and zero-padded seconds, e.g. 905 seconds left reads "15:05".
                timeLeftLabel.text = string.Format("{0}:{1:00}", leftTime / 60, leftTime % 60);
            }
            yield return new WaitForSeconds(0.425f);
        }
    }
}
