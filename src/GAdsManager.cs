/*
 * Drives two ad networks. Mobile Ads provides a bottom banner and interstitials, and Unity Ads
 * provides a rewarded video. Ready must run first, because it sets the unit ids that the request
 * methods read. The banner cycles through a looping tween. Interstitials are shown by a coroutine
 * that polls until the ad loads, and they are rate-limited by the time of the last successful
 * show. RemoveAds stops both the loop and any pending interstitial.
 */
using DG.Tweening;
using GoogleMobileAds.Api;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

public class GAdsManager : MonoBehaviour
{
	public const string bandBannerIdAnd = "YOUR_ADMOB_BANNER_UNIT_ID";
	public const string bandBannerIdIOS = "";

	public const string interstitialIdAnd = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
	public const string interstitialIdIOS = "";

	/// <summary>
	/// Both ids are set only by ConfigureADMob, which always picks the And constants.
	/// </summary>
	public string bandID { get; private set; }
	public string interstitialId { get; private set; }

	public const string unityAdZoneID = "rewardedVideo";

	/// <summary>
	/// Non-null while the banner loop runs. This blocks a second loop and tells RemoveAds that
	/// there is a banner to tear down.
	/// </summary>
	private Tween bandViewSequence;
	private BannerView mediumBannerView;
	private BannerView bandBannerView;
	private InterstitialAd interstitialAd;
	/// <summary>
	/// Non-null while a show is pending. This blocks both a new request and a second show.
	/// </summary>
	private IEnumerator coroutineShowInterstitialAd;

	private bool hasInterstitialAction = false;
	/// <summary>
	/// Unix seconds of the last interstitial that was actually shown. It starts at 0, so the first
	/// auto attempt always passes the one-hour check.
	/// </summary>
	private long prevInterstitialTime = 0;

	public void Ready()
	{
		ConfigureADMob();
	}

	public void ConfigureADMob()
	{
		bandID = bandBannerIdAnd;
		interstitialId = interstitialIdAnd;
	}

	/// <summary>
	/// Creates and loads the banner only when none exists. It hides the banner right away, so it
	/// stays invisible until ShowBandBanner is called.
	/// </summary>
	public void RequestBandBanner()
	{
		if (bandBannerView == null)
		{
			bandBannerView = new BannerView(bandID, AdSize.SmartBanner, AdPosition.Bottom);

			AdRequest request = new AdRequest.Builder()
				.Build();

			bandBannerView.LoadAd(request);

			HideBandBanner();
		}
	}

	public void ShowBandBanner()
	{
		if (bandBannerView != null)
			bandBannerView.Show();
	}

	public void HideBandBanner()
	{
		if (bandBannerView != null)
			bandBannerView.Hide();
	}

	public void DestroyBandBanner()
	{
		if (bandBannerView != null)
		{
			bandBannerView.Destroy();
			bandBannerView = null;
		}
	}

	/// <summary>
	/// Returns early while a show coroutine is polling, so the ad it is waiting on is not
	/// destroyed. Otherwise it discards any previous ad and loads a fresh one.
	/// </summary>
	public void RequestInterstitial()
	{
		if (coroutineShowInterstitialAd != null)
			return;

		if (interstitialAd != null)
		{
			interstitialAd.Destroy();
			interstitialAd = null;
		}

		if (interstitialAd == null)
		{
			interstitialAd = new InterstitialAd(interstitialId);

			AdRequest request = new AdRequest.Builder().Build();
			interstitialAd.LoadAd(request);
		}
	}

	public void ShowInterstitial(float interval, Action<bool> callback)
	{
		if (coroutineShowInterstitialAd != null)
			return;

		coroutineShowInterstitialAd = ShowCoroutineInterstitial(interval, callback);
		StartCoroutine(coroutineShowInterstitialAd);
	}

	/// <summary>
	/// With interval 10, each wait is 2 s. The ad therefore shows as soon as it is loaded within 20
	/// s, and callback(false) comes after 20 s at most. If the ad becomes null, each loop stops at
	/// its next check.
	/// </summary>
	private IEnumerator ShowCoroutineInterstitial(float interval, Action<bool> callback)
	{
		bool isLoaded = false;
		// Each wait polls five times, interval seconds in all, so the callback comes even when the ad never loads.
		for (int poll = 0; poll < 5; ++poll)
		{
			yield return new WaitForSeconds(interval / 5.0f);
			if (interstitialAd != null && interstitialAd.IsLoaded())
			{
				isLoaded = true;
				break;
			}
			else if (interstitialAd == null)
				break;
		}

		// A success in the first loop calls the callback here, and the second block is skipped.
		if (isLoaded)
		{
			interstitialAd.Show();
			if (callback != null)
				callback(true);
		}

		if (false == isLoaded)
		{
			for (int poll = 0; poll < 5; ++poll)
			{
				yield return new WaitForSeconds(interval / 5.0f);
				if (interstitialAd != null && interstitialAd.IsLoaded())
				{
					isLoaded = true;
					break;
				}
				else if (interstitialAd == null)
					break;
			}

			if (isLoaded)
				interstitialAd.Show();

			if (callback != null)
				callback(isLoaded);
		}

		// Clearing this field lets the next request or show proceed. If RemoveAds stops the
		// coroutine before this line, the callback is never called.
		coroutineShowInterstitialAd = null;
	}

	/// <summary>
	/// When the placement is not ready, nothing is shown and the callback is never invoked.
	/// </summary>
	public void ShowAdPlacement(Action<RewardVideoResult> callback)
	{
		if (Advertisement.IsReady(unityAdZoneID))
		{
			ShowOptions show = new ShowOptions();
			show.resultCallback = MakeUnityAdHandleShowResult(callback);
			Advertisement.Show(unityAdZoneID, show);
		}
	}

	/// <summary>
	/// Maps each Unity ShowResult one-to-one onto RewardVideoResult.
	/// </summary>
	private Action<ShowResult> MakeUnityAdHandleShowResult(Action<RewardVideoResult> callback)
	{
		return result =>
		{
			switch (result)
			{
				case ShowResult.Finished:
					callback(RewardVideoResult.Finished);
					break;
				case ShowResult.Skipped:
					callback(RewardVideoResult.Skipped);
					break;
				case ShowResult.Failed:
					callback(RewardVideoResult.Failed);
					break;
			}
		};
	}

	/// <summary>
	/// Each loop iteration lasts 120 s. The banner shows after 5 s, stays visible for 60 s, and is
	/// then replaced by a new hidden banner for 55 s. So after the first iteration it is hidden 60
	/// s and visible 60 s.
	/// </summary>
	public void ShowBandBannerAuto()
	{
		if (Singleton<GApp>.instance.settingManager.hasRemoveAds)
			return;

		if (bandViewSequence != null)
			return;

		DestroyBandBanner();
		RequestBandBanner();

		//BandbView start show end Hide
		bandViewSequence = DOTween.Sequence()
			.AppendInterval(5f)
			.AppendCallback(() => ShowBandBanner())
			.AppendInterval(60f)
			.AppendCallback(() =>
			{
				HideBandBanner();
				DestroyBandBanner();
				RequestBandBanner();
			})
			.AppendInterval(55f)
			.SetLoops(-1);
	}

	/// <summary>
	/// Example: if the last successful show was 3000 s ago, nothing happens. After 3601 s, a new ad
	/// is requested and given 10 s per polling loop. Only a successful show resets the clock, so a
	/// failure allows an immediate retry on the next call.
	/// </summary>
	public void ShowInterstitialAuto()
	{
		if (Singleton<GApp>.instance.settingManager.hasRemoveAds)
			return;

		if (Singleton<GApp>.instance.settingManager.HasRejectAdsTime())
			return;

		// Ignore it, because it is doing now.
		if (hasInterstitialAction)
			return;

		long now = GTools.GetUnixTimeStampUtc();
		if (3600 < now - prevInterstitialTime)
		{
			hasInterstitialAction = true;
			RequestInterstitial();
			ShowInterstitial(10.0f, (success) =>
			{
				hasInterstitialAction = false;
				if (success)
					prevInterstitialTime = GTools.GetUnixTimeStampUtc();
			});
		}
	}

	/// <summary>
	/// The banner is hidden and destroyed only when the loop was running.
	/// </summary>
	public void RemoveAds()
	{
		if (bandViewSequence != null)
		{
			bandViewSequence.Kill();
			bandViewSequence = null;

			HideBandBanner();
			DestroyBandBanner();
		}

		if (coroutineShowInterstitialAd != null)
		{
			StopCoroutine(coroutineShowInterstitialAd);
			coroutineShowInterstitialAd = null;
		}
	}
}
