// Stand-in for the Flurry ad SDK: only the members that src/ and example/ call.
// Every space has an ad; what a player would see is printed, one line each.
using System;
using UnityEngine;

public enum FlurryAdPlacement { BottomBanner, CollapsingInterstitial }

// The SDK's callbacks, each with the ad space it is about.
public static class FlurryAndroidManager {
	public static Action<string> adAvailableForSpaceEvent;
	public static Action<string> adNotAvailableForSpaceEvent;
	public static Action<string> onAdClosedEvent;
	public static Action<string> onApplicationExitEvent;
	public static Action<string> onRenderFailedEvent;
	public static Action<string> spaceDidFailToReceiveAdEvent;
	public static Action<string> spaceDidReceiveAdEvent;
	public static Action<string> onAdClickedEvent;
	public static Action<string> onAdOpenedEvent;
	public static Action<string> onVideoCompletedEvent;
}

public static class FlurryAndroid {
	public static void onStartSession(string apiKey, bool enableLogging, bool enableTestAds) {
		Debug.Log("Flurry session started: " + apiKey);
	}

	public static void fetchAdsForSpace(string adSpace, FlurryAdPlacement placement) {
		Debug.Log("Flurry ad fetched: " + adSpace);
		if (FlurryAndroidManager.spaceDidReceiveAdEvent != null) FlurryAndroidManager.spaceDidReceiveAdEvent(adSpace);
	}

	public static void displayAd(string adSpace, FlurryAdPlacement placement, long timeout) {
		Debug.Log("Flurry ad shown: " + adSpace + " (" + placement + ")");
	}

	public static void removeAd(string adSpace) {
		Debug.Log("Flurry ad removed: " + adSpace);
	}
}
