using UnityEngine;

/// <summary>
/// Settings that would come from the web; nothing is fetched, so the defaults stand.
/// </summary>
public class WebSettings {
	// 1 shows the banner ad.
	public static int admobBannerStatus = 1;
}
