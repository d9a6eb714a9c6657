// Stand-ins for the SDKs the game only sets up or hands on: the ad mediation SDKs (AppLovin, AdColony),
// whose set-up is recorded; the analytics tracker component (GoogleAnalyticsV3), which holds nothing here;
// the rating prompt (UniRate), which opens the rating page only when the network is reachable; and the
// text shaping library (ArabicSupport), of which the game uses nothing.
using UnityEngine;

public static class AppLovin
{
	public static bool initialized;

	public static void InitializeSdk()
	{
		initialized = true;
	}
}

public static class AdColony
{
	public static string configuration;

	public static void Configure(string appVersion, string appId, params string[] zoneIds)
	{
		configuration = appVersion + " " + appId + " " + string.Join(" ", zoneIds);
	}
}

public class GoogleAnalyticsV3 : MonoBehaviour
{
}

public class UniRate
{
	public static UniRate Instance = new UniRate();

	public void RateIfNetworkAvailable()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
			Debug.Log("Device: rating page opened");
	}
}

namespace ArabicSupport
{
}
