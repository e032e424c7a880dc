// Stand-in for the MTA analytics SDK's MtaService; a plain stand-in: calls are accepted and recorded nowhere.
using System.Collections.Generic;

public static class MtaService
{
    public enum MTAStatReportStrategy
    {
        MTA_STAT_REPORT_INSTANT = 1,
        MTA_STAT_REPORT_ONLY_WIFI = 2,
        MTA_STAT_REPORT_BATCH = 3,
        MTA_STAT_REPORT_APP_LAUNCH = 4,
        MTA_STAT_REPORT_DEVELOPER = 5,
        MTA_STAT_REPORT_PERIOD = 6,
        MTA_STAT_REPORT_BATCH_PERIOD = 7
    }

    public static void SetDebugEnable(bool enable) { }

    public static void SetInstallChannel(string channel) { }

    public static void SetStatSendStrategy(MTAStatReportStrategy strategy) { }

    public static string GetMid() { return string.Empty; }

    public static void StartStatServiceWithAppKey(string appKey) { }

    public static void TrackBeginPage(string page) { }

    public static void TrackEndPage(string page) { }

    /// <summary>No online configuration exists here, so the default is returned.</summary>
    public static string GetCustomProperty(string key, string defaultValue) { return defaultValue; }

    public static void SetCustomUserId(string userId) { }

    public static void TrackCustomBeginKVEvent(string eventId, Dictionary<string, string> properties) { }

    public static void TrackCustomEndKVEvent(string eventId, Dictionary<string, string> properties) { }

    public static void TrackCustomKVEvent(string eventId, Dictionary<string, string> properties) { }
}
