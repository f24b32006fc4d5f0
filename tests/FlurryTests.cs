/*
 * Exercises the Flurry ad code through typed commands: a show request is sent to FlurryManager,
 * SDK callbacks are raised by field name with an ad space, and the printed lines are checked.
 * Raising spaceDidReceiveAdEvent by hand must still leave exactly one shown line per ad, and an ad
 * space that has no ad must be removed and handed on to the next-network code.
 */
using Xunit;

public class FlurryTests : SceneTest {
	const string Banner = MyGameConstants.FLURRY_ID_BANNER;
	const string Interstitial = MyGameConstants.FLURRY_ID_INTERSTITIAL;
	const string Video = MyGameConstants.FLURRY_ID_VIDEO;

	public FlurryTests() {
		Program.LoadScene();
	}

	[Fact]
	public void BannerIsShownOnceAndRemoved() {
		string shown = Type("send FlurryManager ShowBanner Banner", "raise spaceDidReceiveAdEvent " + Banner);
		Assert.Equal(1, Count(shown, "Flurry ad shown: " + Banner));

		Assert.DoesNotContain("Flurry", Type("send FlurryManager ShowBanner Empty"));
		Assert.Contains("Flurry ad removed: " + Banner, Type("send FlurryManager DestroyBanner"));
	}

	[Fact]
	public void InterstitialIsShownOnceAndRemovedWhenClosed() {
		string shown = Type("send FlurryManager ShowInterstitial", "raise spaceDidReceiveAdEvent " + Interstitial);
		Assert.Equal(1, Count(shown, "Flurry ad shown: " + Interstitial));

		Assert.Contains("Flurry ad removed: " + Interstitial, Type("raise onAdClosedEvent " + Interstitial));
	}

	[Fact]
	public void CompletedVideoIsRemovedAndGivesCoins() {
		Assert.Contains("Flurry ad shown: " + Video, Type("send FlurryManager PlayVideo"));

		Assert.Contains("Flurry ad removed: " + Video, Type("raise onVideoCompletedEvent " + Video));
		// A fresh data folder starts with the first-start coins, so one completed video leaves
		// that sum plus one video reward.
		Assert.Equal(MyGameConstants.COIN_FIRST_TIME + MyGameConstants.COIN_WATCH_VIDEO, MyPlayerPrefsManager.loadCoin());
	}

	[Theory]
	[InlineData("adNotAvailableForSpaceEvent")]
	[InlineData("spaceDidFailToReceiveAdEvent")]
	public void NoAdAsksForAnotherNetwork(string callback) {
		// The ad network is named "flurry" in the try-another messages.
		Assert.Contains("No ad network after flurry has a banner", Type("raise " + callback + " " + Banner));

		string interstitial = Type("raise " + callback + " " + Interstitial);
		Assert.Contains("Flurry ad removed: " + Interstitial, interstitial);
		Assert.Contains("No ad network after flurry has an interstitial", interstitial);

		string video = Type("raise " + callback + " " + Video);
		Assert.Contains("Flurry ad removed: " + Video, video);
		Assert.Contains("No ad network after flurry has a video", video);
	}

	[Fact]
	public void SceneLoadedAgainAnswersEachCallbackOnce() {
		Program.LoadScene();

		// After a second LoadScene the callback is answered once: the scripts of the first scene
		// must no longer reply.
		Assert.Equal(1, Count(Type("raise onAdClickedEvent " + Video), "My Flurry onAdClickedEvent"));
	}
}
