/// <summary>
/// Banner choices; FlurryTests sends Empty and expects no Flurry output.
/// </summary>
public enum MyBannerSizeEnum {
	Empty,
	Banner
}
