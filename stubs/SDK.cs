// Stand-in for the phone's native plugin (ads, analytics, vibration). Rewarded videos are ready
// unless a test turns rewardedVideoReady off; no interstitial is ever ready or due. Vibration and
// analytics calls print one line each.
using UnityEngine;

public static class SDK
{
    public static bool rewardedVideoReady = true;

    /// <summary>The no-interstitial time a NoInterAD video grants, in minutes.</summary>
    public static int noADTimeMinutes = 15;

    public static void init() => Debug.Log("[SDK] init");
    public static void IOS_firstLogin(string ip) => Debug.Log("[SDK] firstLogin " + ip);

    public static void IOS_Level(string type, string ip, string groupid, string ranking, string worldid, string time) =>
        Debug.Log("[SDK] level " + type + " " + ranking);

    public static bool IsReady_RewardedVideo(string adName) => rewardedVideoReady;
    public static bool IsReady_InterVideo(string adName) => false;
    public static bool getInterAdState(string adName, int level) => false;
    public static void Show_InterVideo(string adName, int level) => Debug.Log("[SDK] interstitial " + adName);
    public static int getNoADTime() => noADTimeMinutes;
    public static void IOSShock1() => Debug.Log("[SDK] vibrate short");
    public static void IOSShock2() => Debug.Log("[SDK] vibrate long");
}
