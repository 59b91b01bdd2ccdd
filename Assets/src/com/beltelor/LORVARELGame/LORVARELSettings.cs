/*
 * Holds fixed build settings read at startup: orientation and layout flags, app identity from
 * generated build info, config and geocoding endpoints, error-reporting data and analytics data.
 * Every field is static and is set once, when the class is first used.
 */
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Logger.Reporting;
using static com.beltelor.LORVARELLib.Logger.Reporting.SentryAPI;

namespace com.beltelor.LORVARELGame {
  public static class LORVARELSettings {
    public static readonly bool portrait = true;
    public static readonly bool androidUseStableLayout = false;
    public static readonly bool LORVARELGameAutoSetup = false;
    public static readonly ErrorReporter.AppInfo appInfo = new ErrorReporter.AppInfo(GeneratedBuildInfo.bundleIdentifier, GeneratedBuildInfo.bundleVersion, GeneratedBuildInfo.productName);
    public static string appName { get { return appInfo.productName; } }
    public static string appVersion { get { return appInfo.bundleVersion; } }
    public static readonly int screenTimeout = -1;
    public static readonly string sentryDsn = GeneratedBuildInfo.sentryDSN;
    /// <summary>
    /// Builds a one-element array; the index argument is not used.
    /// </summary>
    public static readonly string[] configurationUrls = F.arrayFill(1,
      idx => $"http://127.0.0.1:8765/configs-v2/fun-kid-racings.json");
    public static readonly string[] geocodingUrls = F.arrayFill(1,
      idx => "http://127.0.0.1:8765/geo/csv");
    /// <summary>
    /// A DSN that fails to parse is logged and replaced by none, so the reporting data is still
    /// built with the app info.
    /// </summary>
    public static readonly Option<LORVARELGame.ErrorReportingData> errorReportingData = F.some(new LORVARELGame.ErrorReportingData(
      appInfo, DSN.fromDSN(GeneratedBuildInfo.sentryDSN).fold(
        err => { Log.error("Error while parsing sentry DSN: " + err); return F.none<DSN>(); },
        F.some
      )
    ));

    public static readonly Option<LORVARELGame.AnalyticsData> analytics = F.some(new LORVARELGame.AnalyticsData(
      "UA-00000000-0", appName, LORVARELGame.appVersion
    ));
  }
}
