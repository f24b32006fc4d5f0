using UnityEngine;

public class MyVideoAdManager : MonoBehaviour {

	//Flurry is the only ad network of the game: after it, no other is left to try
	public void ShowVideo_TryAnother(string network) {
		Debug.Log ("MyVideoAdManager. No ad network after " + network + " has a video");
	}

	public void giveCoinsForPlayingVideo() {
		MyPlayerPrefsManager.saveCoin(MyPlayerPrefsManager.loadCoin() + MyGameConstants.COIN_WATCH_VIDEO);
	}
}
