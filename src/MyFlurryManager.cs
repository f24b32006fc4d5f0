/*
 * Drives Flurry ads on Android for three ad spaces (banner, interstitial and video) through a
 * fetch-then-display cycle. The public Show and Play methods only request a fetch. The static
 * FlurryAndroidManager events then report the outcome by space name. A received ad is displayed,
 * while a missing or failed ad hands the request to MyAdNetworkSelectManager or MyVideoAdManager.
 * Two flags, shared between the request methods and the receive handler, keep the banner and
 * interstitial from being displayed twice for one request.
 */
using UnityEngine;
using System;

public class MyFlurryManager : MonoBehaviour {

	/// <summary>
	/// Must carry a MyAdNetworkSelectManager component, which the failure handlers look up on every
	/// fallback.
	/// </summary>
	public GameObject AdNetworkSelectManager;
	public MyVideoAdManager VideoAdManager;
	/// <summary>
	/// Set false when a banner fetch starts and true once a received banner is displayed, so a
	/// repeated receive event does not display it again.
	/// </summary>
	private bool isBannerVisible = false;
	private bool isInterstitialVisible = false;
	
	/// <summary>
	/// The events are static and outlive this component, so each += here has a matching -= in
	/// OnDisable; without it a disabled manager would keep getting callbacks, and re-enabling would
	/// run handlers twice.
	/// </summary>
	void OnEnable() {
		// Listen to all impression-related events
		FlurryAndroidManager.adAvailableForSpaceEvent += adAvailableForSpaceEvent;
		FlurryAndroidManager.adNotAvailableForSpaceEvent += adNotAvailableForSpaceEvent;
		FlurryAndroidManager.onAdClosedEvent += onAdClosedEvent;
		FlurryAndroidManager.onApplicationExitEvent += onApplicationExitEvent;
		FlurryAndroidManager.onRenderFailedEvent += onRenderFailedEvent;
		FlurryAndroidManager.spaceDidFailToReceiveAdEvent += spaceDidFailToReceiveAdEvent;
		FlurryAndroidManager.spaceDidReceiveAdEvent += spaceDidReceiveAdEvent;
		
		//To be used with video ads
		FlurryAndroidManager.onAdClickedEvent += onAdClickedEvent;
		FlurryAndroidManager.onAdOpenedEvent += onAdOpenedEvent;
		FlurryAndroidManager.onVideoCompletedEvent += onVideoCompletedEvent;
	}
	
	void OnDisable() {
		// Remove event handlers
		FlurryAndroidManager.adAvailableForSpaceEvent -= adAvailableForSpaceEvent;
		FlurryAndroidManager.adNotAvailableForSpaceEvent -= adNotAvailableForSpaceEvent;
		FlurryAndroidManager.onAdClosedEvent -= onAdClosedEvent;
		FlurryAndroidManager.onApplicationExitEvent -= onApplicationExitEvent;
		FlurryAndroidManager.onRenderFailedEvent -= onRenderFailedEvent;
		FlurryAndroidManager.spaceDidFailToReceiveAdEvent -= spaceDidFailToReceiveAdEvent;
		FlurryAndroidManager.spaceDidReceiveAdEvent -= spaceDidReceiveAdEvent;

		//To be used with video ads
		FlurryAndroidManager.onAdClickedEvent -= onAdClickedEvent;
		FlurryAndroidManager.onAdOpenedEvent -= onAdOpenedEvent;
		FlurryAndroidManager.onVideoCompletedEvent -= onVideoCompletedEvent;
	}
	
	// Use this for initialization
	void Start () {
		// Start runs once per component, while OnEnable and OnDisable may run many times.
		FlurryAndroid.onStartSession(MyGameConstants.FLURRY_APP_API_KEY, true, false);
	}

	public void ShowBanner(MyBannerSizeEnum selectedBannerSize) {
		// Empty means no banner is wanted; every other size fetches the same bottom-banner
		// placement, so the size value does not change what is fetched.
		if (selectedBannerSize == MyBannerSizeEnum.Empty)
			return;
		
		// Cleared before the fetch so the coming spaceDidReceiveAdEvent displays the new banner.
		isBannerVisible = false;
		FlurryAndroid.fetchAdsForSpace(MyGameConstants.FLURRY_ID_BANNER, FlurryAdPlacement.BottomBanner);
	}
	
	public void ShowInterstitial() {
		isInterstitialVisible = false;
		FlurryAndroid.fetchAdsForSpace(MyGameConstants.FLURRY_ID_INTERSTITIAL, FlurryAdPlacement.CollapsingInterstitial);
	}

	public void PlayVideo() {
		// Video has no visibility flag, so every received ad for this space is displayed.
		FlurryAndroid.fetchAdsForSpace(MyGameConstants.FLURRY_ID_VIDEO, FlurryAdPlacement.CollapsingInterstitial);
	}

	public void DestroyBanner() {
		Debug.Log ("My Flurry DestroyBanner");
		FlurryAndroid.removeAd(MyGameConstants.FLURRY_ID_BANNER);
	}
	
	private void adAvailableForSpaceEvent(System.String adSpace) {
		Debug.Log ("My Flurry adAvailableForSpaceEvent: " + adSpace);
	}
	
	private void adNotAvailableForSpaceEvent(System.String adSpace) {
		Debug.Log ("My Flurry adNotAvailableForSpaceEvent: " + adSpace);
		
		// Spaces are told apart by exact string match with the names in MyGameConstants; a name
		// matching none of them is only logged.
		if (adSpace.Equals(MyGameConstants.FLURRY_ID_BANNER)) {
			AdNetworkSelectManager.GetComponent<MyAdNetworkSelectManager>().ShowBanner_TryAnother("flurry");
			isBannerVisible = false;
		}
		else if (adSpace.Equals(MyGameConstants.FLURRY_ID_INTERSTITIAL)) {
			FlurryAndroid.removeAd(adSpace);
			AdNetworkSelectManager.GetComponent<MyAdNetworkSelectManager>().ShowInterstitial_TryAnother("flurry");
			isInterstitialVisible = false;
		}
		else if (adSpace.Equals(MyGameConstants.FLURRY_ID_VIDEO)) {
			FlurryAndroid.removeAd(adSpace);
			VideoAdManager.ShowVideo_TryAnother("flurry");
		}
	}
	
	/// <summary>
	/// Mirrors adNotAvailableForSpaceEvent branch for branch, so both events lead to the same
	/// fallback.
	/// </summary>
	private void spaceDidFailToReceiveAdEvent(System.String adSpace) {
		Debug.Log ("My Flurry spaceDidFailToReceiveAdEvent: " + adSpace);
		
		if (adSpace.Equals(MyGameConstants.FLURRY_ID_BANNER)) {
			AdNetworkSelectManager.GetComponent<MyAdNetworkSelectManager>().ShowBanner_TryAnother("flurry");
			isBannerVisible = false;
		}
		else if (adSpace.Equals(MyGameConstants.FLURRY_ID_INTERSTITIAL)) {
			FlurryAndroid.removeAd(adSpace);
			AdNetworkSelectManager.GetComponent<MyAdNetworkSelectManager>().ShowInterstitial_TryAnother("flurry");
			isInterstitialVisible = false;
		}
		else if (adSpace.Equals(MyGameConstants.FLURRY_ID_VIDEO)) {
			FlurryAndroid.removeAd(adSpace);
			VideoAdManager.ShowVideo_TryAnother("flurry");
		}
	}
	
	private void spaceDidReceiveAdEvent(System.String adSpace) {
		Debug.Log ("My Flurry spaceDidReceiveAdEvent: " + adSpace);

		if (adSpace.Equals(MyGameConstants.FLURRY_ID_BANNER)) {
			// Only the first receive after ShowBanner displays; ShowBanner clears the flag again.
			if (!isBannerVisible) {
				FlurryAndroid.displayAd(adSpace, FlurryAdPlacement.BottomBanner, 1000);
				isBannerVisible = true;
			}
		}
		else if (adSpace.Equals(MyGameConstants.FLURRY_ID_INTERSTITIAL)) { //This is really the fullscreen ad
			if (!isInterstitialVisible) {
				FlurryAndroid.displayAd(adSpace, FlurryAdPlacement.CollapsingInterstitial, 1000);
				isInterstitialVisible = true;
			}
		}
		else if (adSpace.Equals(MyGameConstants.FLURRY_ID_VIDEO)) { 
			FlurryAndroid.displayAd(adSpace, FlurryAdPlacement.CollapsingInterstitial, 1000);
		}
	}

	private void onVideoCompletedEvent(System.String adSpace) {
		// Removes the video ad, then grants the reward through VideoAdManager.
		FlurryAndroid.removeAd(adSpace);
		Debug.Log ("My Flurry onVideoCompletedEvent: " + adSpace);
		VideoAdManager.giveCoinsForPlayingVideo();
	}
	
	private void onAdClosedEvent(System.String adSpace) {
		Debug.Log ("My Flurry onAdClosedEvent: " + adSpace);
		// The visibility flags are left untouched here; only the next Show call resets them.
		FlurryAndroid.removeAd(adSpace);
	}

	private void onApplicationExitEvent(System.String adSpace) {
		Debug.Log ("My Flurry onApplicationExitEvent: " + adSpace);
	}

	private void onRenderFailedEvent(System.String adSpace) {
		Debug.Log ("My Flurry onRenderFailedEvent: " + adSpace);
	}

	private void onAdClickedEvent(System.String adSpace) {
		Debug.Log ("My Flurry onAdClickedEvent: " + adSpace);
	}

	private void onAdOpenedEvent(System.String adSpace) {
		Debug.Log ("My Flurry onAdOpenedEvent: " + adSpace);
	}
}
