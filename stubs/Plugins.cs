// Stand-ins for the ad and analytics plug-ins (AdMob, AdMobAndroid, GoogleAnalyticsV3, EventHitBuilder)
// and the engine's BlurEffect image effect. There is no ad network here: createBanner answers through
// failedToReceiveAdEvent. Analytics hits become Debug.Log lines.
using System;
using UnityEngine;

public enum AdMobBanner { SMART_BANNER }

public enum AdMobLocation { TopLeft }

public static class AdMob
{
	public static event Action receivedAdEvent;
	public static event Action<string> failedToReceiveAdEvent;

	public static void createBanner (string iosAdUnitId, string androidAdUnitId, AdMobBanner type, AdMobLocation location)
	{
		if (failedToReceiveAdEvent != null)
			failedToReceiveAdEvent ("no ad network");
	}

	public static void destroyBanner () { }
}

public static class AdMobAndroid
{
	public static float getAdViewHeight () { return 0; }
}

public class EventHitBuilder
{
	internal string category, action, label;
	internal long value;
	public EventHitBuilder SetEventCategory (string s) { category = s; return this; }
	public EventHitBuilder SetEventAction (string s) { action = s; return this; }
	public EventHitBuilder SetEventLabel (string s) { label = s; return this; }
	public EventHitBuilder SetEventValue (long v) { value = v; return this; }
}

public class GoogleAnalyticsV3
{
	public void LogScreen (string title) { Debug.Log ("Analytics screen: " + title); }
	public void LogEvent (EventHitBuilder hit) { Debug.Log ("Analytics event: " + hit.category + " / " + hit.action + " / " + hit.label + " / " + hit.value); }
}

public class BlurEffect : MonoBehaviour { }
