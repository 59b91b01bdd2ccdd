/*
 * Fetches the remote game configuration and turns it into one immutable, typed settings object
 * covering ad networks, purchases, offerwalls and links. `apply` first asks the geocoding URLs for
 * the device's country through Future.firstOfSuccessfulCollect. It then builds a query string from
 * game, platform, country and version data and does the same across the config URLs. Finally it
 * runs the private constructor on the fetched config. Failures at each stage become Left values in
 * the returned future, and completion is reported through the logger and analytics events. The
 * constructor parses the "tlpgame" subtree section by section, and the instance methods at the end
 * answer whether a network is enabled for each ad placement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KidozSDK;
using StartApp;
using UnityEngine;
using com.beltelor.LORVARELGame.AdNetworks;
using static com.beltelor.LORVARELGame.AdNetworks.InMobiBridge;
using com.beltelor.LORVARELLib;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Net;
using com.beltelor.LORVARELLib.Utilities;
using ILogger = com.beltelor.LORVARELLib.Logger.ILog;
using RemoteConfig = com.beltelor.LORVARELLib.Configuration.Config;

using SA = SuperAwesome.SABannerAd;

using StartAppCfg = com.beltelor.LORVARELGame.Config.StartAppCfg;

namespace com.beltelor.LORVARELGame.Config {
  public partial class LORVARELConfig {
    /// <summary>
    /// Sent to the server as the "cfg-ver" query parameter, so changing it changes the URL every
    /// config request uses.
    /// </summary>
    public const int version = 20;

    /// <summary>
    /// Per-request limit in seconds, passed to geocode for each geocoding URL.
    /// </summary>
    private const float geocodingTimeoutS = 10f;

    #region Public fields

    // Ad networks
    public readonly AdmobCfg admob;
    public readonly AdBuddizCfg adBuddiz;
    public readonly UnityAdsCfg unityAds;
    public readonly AppLovinCfg appLovin;
    public readonly ChartboostCfg chartboost;
    public readonly RevMobCfg revmob;
    public readonly VungleCfg vungle;
    public readonly AdColonyCfg adColony;
    public readonly InMobiCfg inMobi;
    public readonly InneractiveCfg inneractive;
    public readonly MoPubCfg moPub;
    public readonly StartAppCfg startApp;
    public readonly KidozCfg kidoz;
    public readonly OGuryCfg ogury;
    public readonly SupersonicCfg supersonic;
    public readonly SmaatoCfg smaato;
    public readonly IAPData iapData;
    public readonly SuperAwesomeCfg superAwesome;
    public readonly InLocoMediaCfg inLocoMedia;
    /// <summary>
    /// Both WapStart fields are parsed by the same reader in the constructor, from the WapStart and
    /// WapStart2 network sections respectively.
    /// </summary>
    public readonly WapStartCfg wapStartCfg;
    public readonly WapStartCfg wapStartCfg2;
    /// <summary>
    /// Built from the "ads.force-init-networks" string list; the HashSet collapses duplicate names.
    /// </summary>
    public readonly ForceInitAdNetworks forceInitAdNetworks;

    /// <summary>
    /// None when "ads.interstitials" is absent, in which case adNetInterstitialsEnabled returns
    /// false for every network.
    /// </summary>
    public readonly Option<InterstitialsCfg> interstitials;
    public readonly Option<IncentivizedCfg> incentivized;
    // why Option? Some games don't have this
    public readonly Option<BannerCfg> banner;
    /// <summary>
    /// Unlike the Option sections above, offerwalls, links, iapData and adsEnabledWhen are read
    /// with getSubConfig rather than optSubConfig.
    /// </summary>
    public readonly OfferwallsCfg offerwalls;
    public readonly LinksCfg links;

    /// <summary>
    /// The whole fetched root config, kept so callers can read keys this class does not parse; it
    /// is also printed by ToString.
    /// </summary>
    public readonly IConfig underlying;
    /// <summary>
    /// None when geocoding produced no result, because every URL failed or timed out.
    /// </summary>
    public readonly Option<GeocodeResult> geocodeResult;

    public readonly IAdsEnabledWhen adsEnabledWhen;
    /// <summary>
    /// On Android this comes from iapData.noAdsPurchasedOnStart; on any other platform it is an
    /// already completed false.
    /// </summary>
    public readonly Future<bool> noAdsPurchased;

    #endregion

    /// <summary>
    /// The geocoding service URLs, set in LORVARELSettings beside the configuration URLs.
    /// </summary>
    static readonly string[] geocodingUrls = LORVARELSettings.geocodingUrls;

    public static Future<Either<GeocodingError, GeocodeResult>> geocode(string geocodingUrl, float geocodingTimeout) {
      var wwwF = ASync.wwwFuture(new WWW(geocodingUrl));
      // The inner map gives Either<GeocodingError, GeocodeResult>, and timeout wraps that in
      // another Either for expiry, which is why the result is flattened below.
      var timeoutF = wwwF.map(wwwE => wwwE.map(
        err => (GeocodingError) new GeocodingWWWError(err),
        www => {
        // Quotes are stripped before splitting, so the fields come out without their surrounding
        // quotes.
        var parts = www.text.Replace("\"", "").Split(',');
        // Trim makes a whitespace-only zip field count as empty, which maps to none rather than a
        // blank string.
        var zipCode = parts[6].Trim();
        return new GeocodeResult(
          parts[0], parts[1].ToLower(), zipCode == "" ? F.none<string>() : F.opt(zipCode)
        );
      }
      )).timeout(geocodingTimeout, () => (GeocodingError) new GeocodingExpired(geocodingUrl, geocodingTimeout));
      // Flatten timeout failures and download failures. They can be handled similarly.
      return timeoutF.map(_ => _.flatten());
    }

    /// <summary>
    /// A failed download; the URL is taken from the WWW object carried inside the error.
    /// </summary>
    public class GeocodingWWWError : GeocodingError {
      public readonly WWWError error;
      public string url { get { return error.www.url; } }

      public GeocodingWWWError(WWWError error) { this.error = error; }
    }

    /// <summary>
    /// Produced when the download does not finish within timeoutS seconds; it keeps the URL and the
    /// limit for the log message.
    /// </summary>
    public class GeocodingExpired : GeocodingError {
      public readonly float timeoutS;
      public string url { get; private set; }

      public GeocodingExpired(string url, float timeoutS) {
        this.timeoutS = timeoutS;
        this.url = url;
      }

      public override string ToString() {
        return $"{nameof(GeocodingExpired)}[{nameof(url)}: {url}, {nameof(timeoutS)}: {timeoutS}]";
      }
    }
    /// <summary>
    /// Shared by both geocoding failures so callers can always report which URL failed.
    /// </summary>
    public interface GeocodingError { string url { get; } }

    /// <summary>
    /// Result of one successful geocoding call; countryCode is already lowercased by geocode.
    /// </summary>
    public struct GeocodeResult {
      public readonly string ip;
      public readonly string countryCode;
      public readonly Option<string> zipCode;

      public GeocodeResult(string ip, string countryCode, Option<string> zipCode) {
        this.ip = ip;
        this.countryCode = countryCode;
        this.zipCode = zipCode;
      }

      public override string ToString() {
        return $"{nameof(GeocodeResult)}[{nameof(ip)}={ip}, {nameof(countryCode)}={countryCode}, {nameof(zipCode)}={zipCode}]";
      }
    }
    
    #region Configuration applying
    
    /// <summary>
    /// Chains three stages: geocoding, fetching the config from urls, and constructing the object.
    /// Geocoding failure never stops the chain; it only leaves the country unknown. The result is
    /// Left ApplyConfigError when no config URL succeeded, Left InitError when the constructor
    /// threw, and Right with the config otherwise.
    /// </summary>
    public static Future<Either<ApplyError, LORVARELConfig>> apply(
      ILogger log, GoogleAnalytics.Client analytics, string[] urls
    ) {
      // Ends as Option<GeocodeResult>: the collected errors are logged and then dropped by toOpt,
      // so the config fetch below always runs.
      var geocodeOptF = 
        Future.firstOfSuccessfulCollect(geocodingUrls.Select(url =>
          geocode(url, geocodingTimeoutS)
          .mapE(geocodeResult => F.t(geocodeResult, url))
        ))
        .tap(_ => _.onComplete(either => either.voidFold(
          errors => {
            if (log.isInfo) log.info($"Geocoding failed with: {errors.asString(true)}");
            // One "expired" event is sent for any combination of geocoding errors, download
            // failures included.
            analytics.Event(LORVARELGame.C_ERRORS, "geocoding", "expired");
          },
          t => {
            if (log.isInfo) log.info($"Geocoding completed from {t._2}, value={t._1}");
            // t._1 is the GeocodeResult and t._2 the geocoding URL that produced it.
            analytics.Event("geocoding", "geocoded", t._1.countryCode);
            analytics.Event(LORVARELGame.C_FETCHES, "geocoding", t._2);
          }
        )))
        .map(either => either.map(t => t._1).toOpt());

      // Runs only after geocoding has settled, because the country code is part of the query
      // string.
      var configF = geocodeOptF.flatMap(geocodeOpt => {
        // Build QS
        var replacements = F.list(
          F.t("game", GeneratedBuildInfo.productShortName),
          F.t("platform", Platform.name),
          F.t("subplatform", Platform.subname),
          F.t("country", geocodeOpt.fold("??", _ => _.countryCode)),
          F.t("app-ver", LORVARELGame.appVersion),
          F.t("cfg-ver", version.ToString()),
          F.t("build", Debug.isDebugBuild ? "debug" : "prod")
        );
        // qs must be built before the timestamp is added to the same list; otherwise both strings
        // would carry "t". With the tick count, qsWithTimestamp differs on every call, while qs
        // stays the same for a given game, platform, country and version set.
        var qs = QueryString.build(replacements);
        replacements.Add(F.t("t", DateTime.Now.Ticks.ToString()));
        // Each URL goes to RemoteConfig.apply in both forms, and only the stable qs form is kept
        // in the tuple for logging, analytics and InitError.
        var qsWithTimestamp = QueryString.build(replacements);
        // Continue
        return Future.firstOfSuccessfulCollect(
          urls.Select(url => RemoteConfig.apply(
            url + "?" + qsWithTimestamp,
            url + "?" + qs,
            "application/json"
          ).mapE(cfg => F.t(cfg, url + "?" + qs, geocodeOpt)))
        ).tap(_ => _.onComplete(either => {
          // Only the success side is logged here; failures are reported once, on the final result,
          // further down.
          either.rightValue.each(t => {
            Log.info($"Config fetched from {t._2}");
            analytics.Event(LORVARELGame.C_FETCHES, "config", t._2);
          });
        }));
      });

      // Collected fetch errors are wrapped as ApplyConfigError so the result has a single
      // ApplyError type.
      var tplCfgF = configF.map(_ => _.mapLeft(
        errors => (ApplyError) new ApplyConfigError(errors)
      ));

      var result = tplCfgF
      .mapE(configT => configT.ua((cfg, configUrl, geocode) => {
        // Every parse failure in the constructor surfaces as an exception, including unknown enum
        // strings and the F.throws cases, and is turned into an InitError here.
        try {
          var cfgInstance = new LORVARELConfig(cfg, geocode);
          // Full dump through ToString, only when debug logging is on.
          if (Log.isDebug) Log.rdebug($"Config created: {cfgInstance}");
          Log.info("Config created.");
          return Either<ApplyError, LORVARELConfig>.Right(cfgInstance);
        }
        catch (Exception e) {
          return Either<ApplyError, LORVARELConfig>.Left(new InitError(configUrl, cfg, e));
        }
      }));
      // Covers both error kinds. When programmerErrorMessage has no value the failure is logged at
      // info level; when it has one, that message goes to log.error.
      result.onFailure(err => {
        err.programmerErrorMessage().voidFold(
          () => { if (log.isInfo) log.info($"Config fetch failed with error: {err}"); },
          log.error
        );
        analytics.Event(LORVARELGame.C_ERRORS, "config", null);
      });
      return result;
    }

    /// <summary>
    /// Logs the unknown value and returns none. Optional fields such as the InMobi age group or
    /// gender are then dropped instead of failing the whole config, unlike the switches that throw.
    /// </summary>
    static Option<A> unknownSwitchCase<A>(string prefix, string group, string value) {
      Log.error(prefix + ": unknown " + group + " string '" + value + "'");
      return F.none<A>();
    }

    /// <summary>
    /// Only these four sizes are accepted; anything else throws and ends as an InitError.
    /// </summary>
    static SA.BannerSize saBannerSize(string size) {
      switch (size) {
        case "320x50": return SA.BannerSize.W320_H50;
        case "300x50": return SA.BannerSize.W300_H50;
        case "728x90": return SA.BannerSize.W728_H90;
        case "300x250": return SA.BannerSize.W300_H250;
        default: throw new ArgumentException("Unknown banner size: " + size);
      }
    }

    /// <summary>
    /// Reads `name` and converts it with percentToAbsolute. When `name` is absent it falls back to
    /// "&lt;name&gt;-a", used as is. For example, "left": 10 gives pWidthToAbs(10), while only
    /// "left-a": 40 gives 40.
    /// </summary>
    static float rectParam(IConfig cfg, string name, Fn<float, float> percentToAbsolute) {
      return cfg.optFloat(name).map(percentToAbsolute).getOrElse(() => cfg.getFloat(name + "-a"));
    }

    /// <summary>
    /// Arguments follow Unity's Rect(x, y, width, height) order. Horizontal values use the width
    /// converter and vertical ones the height converter.
    /// </summary>
    static Rect rect(IConfig cfg) {
      return new Rect(
        rectParam(cfg, "left", ScreenUtils.pWidthToAbs), rectParam(cfg, "top", ScreenUtils.pHeightToAbs),
        rectParam(cfg, "width", ScreenUtils.pWidthToAbs), rectParam(cfg, "height", ScreenUtils.pHeightToAbs)
      );
    }

    /// <summary>
    /// Wraps all errors collected from the config URLs.
    /// </summary>
    public class ApplyConfigError : ApplyError {
      public readonly RemoteConfig.ConfigError[] errors;

      public ApplyConfigError(RemoteConfig.ConfigError[] errors) { this.errors = errors; }

      /// <summary>
      /// The first ConfigContentError among the collected errors, or none when every error is of
      /// another kind.
      /// </summary>
      public Option<RemoteConfig.ConfigContentError> contentError {
        get {
          return errors.collectFirst(e => F.opt(e as RemoteConfig.ConfigContentError));
        }
      }

      public override string ToString() { return "ApplyConfigError[" + errors.asString(false) +  "]"; }
    }

    /// <summary>
    /// Records the config URL, the raw config and the exception thrown while constructing from it.
    /// </summary>
    public class InitError : ApplyError {
      public readonly string url;
      public readonly IConfig config;
      public readonly System.Exception exception;

      public InitError(string url, IConfig config, Exception exception) {
        this.url = url;
        this.config = config;
        this.exception = exception;
      }

      public override string ToString() {
        return "InitError[\n" + 
               $"url: {url},\n" +
               $"exception: {exception.exToStr()},\n" +
               $"config: {config}\n" +
               "]";
      }
    }
    
    #endregion

    #region Constructor

    /// <summary>
    /// Any exception thrown here propagates to apply, which wraps it as an InitError. Everything
    /// except underlying is read relative to the "tlpgame" subconfig.
    /// </summary>
    LORVARELConfig(IConfig rootConfig, Option<GeocodeResult> geocodeResult) {
      underlying = rootConfig;
      var lorvarelCfg = rootConfig.getSubConfig("tlpgame");
      this.geocodeResult = geocodeResult;

      // Builds the key "ads.<network name>" with AdNetworkNames.map; each network section is read
      // with getSubConfig.
      Fn<AdNetwork, IConfig> getAdCfg = network =>
        lorvarelCfg.getSubConfig("ads." + AdNetworkNames.map[network]);

      admob = getAdCfg(AdNetwork.AdMob).mapVal(cfg =>
        new AdmobCfg(
          cfg.getString("publisher-id"),
          cfg.getString("interstitial-id"),
          cfg.getString("banner-id"),
          cfg.optBool("child-directed")
        )
      );
      adBuddiz = getAdCfg(AdNetwork.AdBuddiz).mapVal(cfg =>
        new AdBuddizCfg(cfg.getString("publisher-key"))
      );
      unityAds = getAdCfg(AdNetwork.UnityAds).mapVal(cfg =>
        new UnityAdsCfg(cfg.getString("game-id"), cfg.getString("zone-id"), cfg.getString("inc-zone-id"), cfg.getString("inc-reward-key"))
      );
      appLovin = getAdCfg(AdNetwork.AppLovin).mapVal(cfg =>
        new AppLovinCfg(cfg.getString("sdk-key"))
      );
      chartboost = getAdCfg(AdNetwork.Chartboost).mapVal(cfg =>
        new ChartboostCfg(cfg.getString("app-id"), cfg.getString("app-signature"))
      );
      // Needs two rectangles under "banner-rects", "top" and "bottom", each given in percentage or
      // absolute form as rectParam allows.
      revmob = getAdCfg(AdNetwork.RevMob).mapVal(cfg => {
        var rectCfg = cfg.getSubConfig("banner-rects");
        return new RevMobCfg(cfg.getString("app-id"), rect(rectCfg.getSubConfig("top")), rect(rectCfg.getSubConfig("bottom")));
      });
      vungle = getAdCfg(AdNetwork.Vungle).mapVal(cfg =>
        new VungleCfg(cfg.getString("app-id"))
      );
      adColony = getAdCfg(AdNetwork.AdColony).mapVal(cfg =>
        new AdColonyCfg(cfg.getString("app-id"), cfg.getString("zone-id"))
      );
      inMobi = getAdCfg(AdNetwork.InMobi).mapVal(cfg => {
        var accountId = cfg.getString("account-id");
        var bannerPlacementId = cfg.getLong("banner-placement-id");
        var refreshInterval = cfg.getInt("banner-refresh-interval");
        var topBannerSize = cfg.getSize("top-banner-size");
        var bottomBannerSize = cfg.getSize("bottom-banner-size");
        // The age group and gender are optional; unknown strings are logged and become none
        // through unknownSwitchCase.
        return new InMobiCfg(accountId, bannerPlacementId, cfg.getLong("interstitial-placement-id"), cfg.getLong("incentivized-placement-id"), refreshInterval, topBannerSize, bottomBannerSize, cfg.optFloat("interstitial-force-reload-interval-s"),
          cfg.optString("age-group").flatMap(s => {
            if (s == "below-18") return AgeGroup.BELOW_18.some();
            if (s == "between-18-20") return AgeGroup.BETWEEN_18_AND_20.some();
            if (s == "between-21-24") return AgeGroup.BETWEEN_21_AND_24.some();
            if (s == "between-25-34") return AgeGroup.BETWEEN_25_AND_34.some();
            if (s == "between-35-54") return AgeGroup.BETWEEN_35_AND_54.some();
            if (s == "above-55") return AgeGroup.ABOVE_55.some();
            return unknownSwitchCase<AgeGroup>("InMobi", "age group", s);
          }),
          cfg.optString("gender").flatMap(s => {
            if (s == "male") return Gender.MALE.some();
            if (s == "female") return Gender.FEMALE.some();
            return unknownSwitchCase<Gender>("InMobi", "gender", s);
          })
        );
      });
      inneractive = getAdCfg(AdNetwork.Inneractive).mapVal(cfg => {
        var bannerAppId = cfg.getString("banner-app-id");
        var refreshInterval = cfg.getInt("banner-refresh-interval");
        return new InneractiveCfg(
          bannerAppId,
          cfg.getString("interstitial-app-id"), refreshInterval,
          cfg.optInt("age"),
          cfg.optString("gender").flatMap(s => {
            if (s == "male") return InneractiveCfg.Gender.MALE.some();
            if (s == "female") return InneractiveCfg.Gender.FEMALE.some();
            return unknownSwitchCase<InneractiveCfg.Gender>("Inneractive", "gender", s);
          }),
          cfg.optString("keywords"),
          cfg.getBool("interstitial-show-mute-button")
        );
      });
      moPub = getAdCfg(AdNetwork.MoPub).mapVal(cfg =>
        new MoPubCfg(cfg.getString("banner-id"), cfg.getString("tablet-banner-id"), cfg.getString("interstitial-id"), cfg.getString("tablet-interstitial-id"))
      );
      // Unknown banner-type or interstitial-mode strings throw, so they fail the whole config.
      startApp = getAdCfg(AdNetwork.StartApp).mapVal(cfg =>
        new StartAppCfg(
          new StartAppCfg.Ids(cfg.getString("app-id"), cfg.getString("developer-id")),
          cfg.getBool("enable-return-ads"),
          cfg.getString("banner-type").mapVal(s => {
            switch (s) {
              case "auto": return StartAppWrapper.BannerType.AUTOMATIC;
              case "standard": return StartAppWrapper.BannerType.STANDARD;
              case "3d": return StartAppWrapper.BannerType.THREED;
              default: throw new ArgumentException("Unknown startapp banner type: " + s);
            }
          }),
          cfg.getString("interstitial-mode").mapVal(s => {
            switch (s) {
              case "auto": return StartAppWrapper.InterstitialMode.AUTOMATIC;
              case "fullpage": return StartAppWrapper.InterstitialMode.FULL_PAGE;
              case "overlay": return StartAppWrapper.InterstitialMode.OVERLAY;
              case "offerwall": return StartAppWrapper.InterstitialMode.OFFER_WALL;
              default: throw new ArgumentException("Unknown startapp interstitial mode: " + s);
            }
          })
        )
      );
      // "mode" may be the plain string "game-button", or a subconfig whose own "mode" is
      // "sdk-button". For example, mode: {mode: "sdk-button", panel-type: "top", handle-position:
      // "center"} gives Right(SdkButton(TOP, CENTER)).
      kidoz = getAdCfg(AdNetwork.Kidoz).mapVal(cfg => {
        var gbOpt = cfg.optString("mode").filter(s => s == "game-button").map(_ => new KidozCfg.GameButton());
        var sbOpt =
          cfg.optSubConfig("mode").filter(c => c.getString("mode") == "sdk-button")
          .map(c => {
            var panelType = c.getString("panel-type");
            var panelTypeEnum = 
              panelType == "bottom" ? Kidoz.PANEL_TYPE.BOTTOM :
              panelType == "top" ? Kidoz.PANEL_TYPE.TOP :
              panelType == "left" ? Kidoz.PANEL_TYPE.LEFT :
              panelType == "right" ? Kidoz.PANEL_TYPE.RIGHT :
              F.throws<Kidoz.PANEL_TYPE>(new ArgumentException($"Unknown panel type: {panelType}"));
            var handlePosition = c.getString("handle-position");
            var handlePositionEnum =
              handlePosition == "start" ? Kidoz.HANDLE_POSITION.START :
              handlePosition == "center" ? Kidoz.HANDLE_POSITION.CENTER :
              handlePosition == "end" ? Kidoz.HANDLE_POSITION.END :
              F.throws<Kidoz.HANDLE_POSITION>(new ArgumentException($"Unknown handle position type: {handlePosition}"));
            return new KidozCfg.SdkButton(panelTypeEnum, handlePositionEnum);
          });
        // The game button is checked first; when neither form parses, the constructor throws.
        Either<KidozCfg.GameButton, KidozCfg.SdkButton> mode = 
          gbOpt.isDefined ? gbOpt.get.left().r<KidozCfg.SdkButton>() : 
          sbOpt.isDefined ? sbOpt.get.right().l<KidozCfg.GameButton>() : 
          F.throws<Either<KidozCfg.GameButton, KidozCfg.SdkButton>>(new ArgumentException("Can't parse kidoz mode from key 'mode'!"));
        return new KidozCfg(cfg.getString("publisher-id"), cfg.getString("security-token"), mode);
      });
      ogury = getAdCfg(AdNetwork.OGury).mapVal(cfg =>
        new OGuryCfg(cfg.getBool("eula-at-init"), cfg.getFloat("max-wait-for-ad-s"))
      );
      supersonic = getAdCfg(AdNetwork.Supersonic).mapVal(cfg =>
        new SupersonicCfg(cfg.getString("app-key"), cfg.getString("incentivized-name"), cfg.getString("video-name"))
      );
      smaato = getAdCfg(AdNetwork.Smaato).mapVal(cfg => 
        new SmaatoCfg(
          cfg.getInt("publisher-id"), cfg.getInt("banner-id"), cfg.getInt("interstitial-id"),
          cfg.getString("banner-type").mapVal(type => {
            switch (type) {
              case "all": return SmaatoCfg.BannerType.ALL;
              case "image": return SmaatoCfg.BannerType.IMAGE;
              case "rich-media": return SmaatoCfg.BannerType.RICH_MEDIA;
              case "text": return SmaatoCfg.BannerType.TEXT;
              default: throw new ArgumentException("Unknown banner type: " + type);
            }
          }),
          cfg.optString("banner-keyword-list"), cfg.optString("banner-search-query"),
          cfg.getBool("banner-enable-coppa"),
          cfg.getInt("banner-reload-frequency").mapVal(i => (uint) (i >= 0 ? i : 0)),
          cfg.getBool("location-update")
        )
      );
      superAwesome = getAdCfg(AdNetwork.SuperAwesome).mapVal(cfg => 
        new SuperAwesomeCfg(
          cfg.getInt("banner-id"), cfg.getInt("interstitial-id"), cfg.getInt("video-id"),
          saBannerSize(cfg.getString("top-banner-size")),
          saBannerSize(cfg.getString("bottom-banner-size")),
          cfg.getBool("parental-gate-enabled")
        )
      );
      inLocoMedia = getAdCfg(AdNetwork.InLocoMedia).mapVal(cfg => 
        new InLocoMediaCfg(cfg.getString("app-id"), cfg.getString("app-secret"))
      );
      // Shared reader so both WapStart sections require the same keys.
      Fn<IConfig, WapStartCfg> readWapStartCfg = cfg => {
        return new WapStartCfg(
          cfg.getInt("app-id"),
          cfg.getInt("interstitial-width"), cfg.getInt("interstitial-height"),
          cfg.getInt("banner-width"), cfg.getInt("banner-height"),
          cfg.getInt("banner-tablet-width"), cfg.getInt("banner-tablet-height"),
          cfg.getIntList("interstitial-types").ToArray(), cfg.getIntList("banner-types").ToArray()
        );
      };
      wapStartCfg = getAdCfg(AdNetwork.WapStart).mapVal(readWapStartCfg);
      wapStartCfg2 = getAdCfg(AdNetwork.WapStart2).mapVal(readWapStartCfg);

      forceInitAdNetworks = new ForceInitAdNetworks(
        new HashSet<AdNetwork>(lorvarelCfg.getStringList("ads.force-init-networks").Select(s => AdNetworkNames.map[s]))
      );

      interstitials = lorvarelCfg.optSubConfig("ads.interstitials").map(cfg =>
        new InterstitialsCfg(
          cfg.getInt("refresh-period"),
          cfg.getInt("first-interstitial-delay"),
          cfg.getInt("cooldown-between-interstitials"),
          AdNetworkEmitter.apply(cfg.getSubConfig("services"), "interstitials")
        )
      );
      // None when "ads.incentivized" is absent, which makes adNetIncentivizedEnabled return false.
      incentivized = lorvarelCfg.optSubConfig("ads.incentivized").map(cfg =>
          new IncentivizedCfg(
            AdNetworkEmitter.apply(cfg.getSubConfig("services"), "incentivized")
          )
      );
      // None when "ads.banner" is absent; otherwise "type" must be "top" or "bottom", or the
      // constructor throws.
      banner = lorvarelCfg.optSubConfig("ads.banner").map(cfg =>
          new BannerCfg(
            cfg.getString("type").mapVal(v => {
                switch (v) {
                    case "top": return BannerCfg.Type.Top;
                    case "bottom": return BannerCfg.Type.Bottom;
                    default: throw new Exception($"Unknown banner type: '{v}'");
                }
            }),
            AdNetworkEmitter.apply(cfg.getSubConfig("services"), "banners")
          )
      );
      iapData = lorvarelCfg.getSubConfig("iap.android").mapVal(cfg =>
        new IAPData(cfg.getString("no-ads-sku"))
      );
      // "always" and "if-not-purchased" produce the same IfNotPurchased object. Only "unlicensed"
      // reads the extra key and timeout, and any other value throws.
      adsEnabledWhen = lorvarelCfg.getSubConfig("ads.enabled-when").mapVal(cfg => {
        switch (cfg.getString("value")) {
          case "never":
            return (IAdsEnabledWhen) new AdsEnabledWhen.Never();
          case "always":
          case "if-not-purchased":
            return new AdsEnabledWhen.IfNotPurchased();
          case "unlicensed":
            return new AdsEnabledWhen.Unlicensed(
              cfg.getString("unlicensed.android-public-key"),
              cfg.getFloat("unlicensed.license-check-timeout-s")
            );
          default:
            throw new Exception($"Unknown 'ads enabled when': '{cfg}'");
        }
      });
      links = new LinksCfg(lorvarelCfg.getSubConfig("links"));
      // Must come after iapData is assigned, because on Android it reads from it.
      noAdsPurchased =
        Application.platform == RuntimePlatform.Android ?
        iapData.noAdsPurchasedOnStart : Future.successful(false);
      // Each "enabled" entry names an ad network and gives it a weight; the list is exposed
      // read-only.
      offerwalls = lorvarelCfg.getSubConfig("offerwalls").mapVal(cfg =>
        new OfferwallsCfg(
          cfg.getSubConfigList("enabled").Select(scfg => 
            new OfferwallsCfg.OfferwallEntry(
              scfg.getString("name").mapVal(name => AdNetworkNames.map[name]),
              scfg.getFloat("weight")
            )
          ).ToList().AsReadOnly(),
          cfg.getBool("disable-for-no-ads")
        )
      );
    }

    #endregion

    #region Additional operations

    /// <returns>
    /// Banner position that ad network announced or none if ad netowrk
    /// didn't announce banner position in config.
    /// </returns>
    public Option<BannerCfg.Type> adNetBannerType(Fn<AdNetworkEmitter, bool> predicate) {
      // Some of the configured banner position only when a banner section exists and the predicate
      // accepts its networks.
      return banner.filter(cfg => predicate(cfg.adNetworks)).map(_ => _.type);
    }

    /// <returns>
    /// Banner position that ad network announced or none if ad netowrk
    /// didn't announce banner position in config.
    /// </returns>
    public Option<BannerCfg.Type> adNetBannerType(AdNetwork adNetwork) {
        return adNetBannerType(_ => _.networkEnabled(adNetwork));
    }

    /// <summary>
    /// False when the section is absent, so predicates only ever see configured emitters.
    /// </summary>
    static bool adNetIsEnabled(
      Option<AdNetworkEmitter> opt, Fn<AdNetworkEmitter, bool> predicate
    ) { return opt.map(predicate).getOrElse(false); }

    public bool adNetInterstitialsEnabled(Fn<AdNetworkEmitter, bool> predicate) {
      return adNetIsEnabled(interstitials.map(_ => _.adNetworks), predicate);
    }
    public bool adNetInterstitialsEnabled(AdNetwork adNetwork) {
      return adNetInterstitialsEnabled(_ => _.networkEnabled(adNetwork));
    }

    public bool adNetIncentivizedEnabled(Fn<AdNetworkEmitter, bool> predicate) {
      return adNetIsEnabled(incentivized.map(_ => _.adNetworks), predicate);
    }
    public bool adNetIncentivizedEnabled(AdNetwork adNetwork) {
      return adNetIncentivizedEnabled(_ => _.networkEnabled(adNetwork));
    }

    /// <summary>
    /// True when at least one offerwall entry matches; an empty "enabled" list gives false.
    /// </summary>
    public bool adNetOfferwallEnabled(Fn<OfferwallsCfg.OfferwallEntry, bool> predicate) {
      return offerwalls.entries.Any(e => predicate(e));
    }
    public bool adNetOfferwallEnabled(AdNetwork adNetwork) { 
      return adNetOfferwallEnabled(e => e.type == adNetwork);
    }

    /// <summary>
    /// Lists most parsed sections plus the whole underlying config; appLovin, kidoz, iapData and
    /// the WapStart configs are not included.
    /// </summary>
    public override string ToString() {
      return "LORVARELConfig[" +
        $"{nameof(admob)}: {admob}, " +
        $"{nameof(adBuddiz)}: {adBuddiz}, " +
        $"{nameof(unityAds)}: {unityAds}, " +
        $"{nameof(chartboost)}: {chartboost}, " +
        $"{nameof(revmob)}: {revmob}, " +
        $"{nameof(vungle)}: {vungle}, " +
        $"{nameof(adColony)}: {adColony}, " +
        $"{nameof(inMobi)}: {inMobi}, " +
        $"{nameof(inneractive)}: {inneractive}, " +
        $"{nameof(moPub)}: {moPub}, " +
        $"{nameof(startApp)}: {startApp}, " +
        $"{nameof(smaato)}: {smaato}, " +
        $"{nameof(supersonic)}: {supersonic}, " +
        $"{nameof(superAwesome)}: {superAwesome}, " +
        $"{nameof(inLocoMedia)}: {inLocoMedia}, " +
        $"{nameof(ogury)}: {ogury}, " +
        $"{nameof(forceInitAdNetworks)}: {forceInitAdNetworks}, " +
        $"{nameof(interstitials)}: {interstitials}, " +
        $"{nameof(incentivized)}: {incentivized}, " +
        $"{nameof(offerwalls)}: {offerwalls}, " +
        $"{nameof(banner)}: {banner}, " +
        $"{nameof(adsEnabledWhen)}: {adsEnabledWhen}, " +
        $"{nameof(links)}: {links}, " +
        $"{nameof(underlying)}: {underlying}" +
      "]";
    }
    #endregion
  }
}
