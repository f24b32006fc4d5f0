using UnityEngine;

//Flurry is the only ad network of the game: after it, no other is left to try
public class MyAdNetworkSelectManager : MonoBehaviour {

	public void ShowBanner_TryAnother(string network) {
		Debug.Log ("MyAdNetworkSelectManager. No ad network after " + network + " has a banner");
	}

	public void ShowInterstitial_TryAnother(string network) {
		Debug.Log ("MyAdNetworkSelectManager. No ad network after " + network + " has an interstitial");
	}
}
