/*
 * Sets up a game-wide singleton that applies the log level, optional Sentry error reporting,
 * screen orientation and sleep rules, an analytics client and optional Batch setup when it is
 * built. It then loads the remote configuration and picks an ads implementation from it. Once the
 * ads future completes, its reactive signals fade game audio and show a blocking overlay; when the
 * debug console is enabled, they are merged with console toggles. The class also offers a no-ads
 * purchase flow and tells whether ads are shown. Call setup once before reading instance, unless
 * auto-setup is enabled in the settings.
 */
using System;
using System.Collections;
using System.Linq;
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Android;
using com.beltelor.LORVARELGame.Config;
using com.beltelor.LORVARELLib;
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Functional.Matching;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Logger.Reporting;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.LORVARELGame {
  public class LORVARELGame {
    /// <summary>
    /// Set only by setup and stays null until then, which is what initialized reports.
    /// </summary>
    private static LORVARELGame _instance;
    /// <summary>
    /// Analytics event category names; C_NO_ADS is the category that purchaseNoAds reports under.
    /// </summary>
    public const string C_FETCHES = "fetches";
    public const string C_ERRORS = "errors";
    public const string C_NO_ADS = "no-ads-iap";
    /// <summary>
    /// Assigned in the static constructor, so it stays null on players that are neither the editor
    /// nor Android.
    /// </summary>
    public static readonly string appVersion;

    public class ScreenName : IDimension {}

    public readonly com.beltelor.GoogleAnalytics.Client analytics;

    /// <summary>
    /// With auto-setup enabled, the first read builds the game with no Batch config; otherwise
    /// reading before setup throws.
    /// </summary>
    public static LORVARELGame instance {
      get {
        if (_instance == null) {
          if (LORVARELSettings.LORVARELGameAutoSetup) setup(F.none<BatchCfg>());
          else throw new Exception("Please call .setup() first!");
        }
        return _instance;
      }
    }

    public static bool initialized { get { return _instance != null; } }

    /// <summary>
    /// Runs before the first use of any static member, so appVersion is ready before setup logs or
    /// registers it.
    /// </summary>
    static LORVARELGame() {
      if (Application.isEditor)
        appVersion = "editor";
      else if (Application.platform == RuntimePlatform.Android)
        appVersion = AndroidActivity.versionName;
      Log.info("App version: " + appVersion);
    }

    /// <summary>
    /// An empty stored string means no ID yet, so a random one is made and saved; later calls
    /// return that same persisted ID.
    /// </summary>
    public static string analyticsClientId {
      get {
        const string PP_KEY_CLIENT_ID = "google-analytics-client-id";
        var ret = PlayerPrefs.GetString(PP_KEY_CLIENT_ID, "");
        if (ret == "") {
          ret = com.beltelor.GoogleAnalytics.ClientImpl.randomClientId;
          PlayerPrefs.SetString(PP_KEY_CLIENT_ID, ret);
        }
        return ret;
      }
    }

    /// <summary>
    /// Shortcut that takes every argument from LORVARELSettings.
    /// </summary>
    public static void setup(Option<BatchCfg> batchCfg) {
      setup(
        LORVARELSettings.portrait, LORVARELSettings.screenTimeout,
        LORVARELSettings.configurationUrls, LORVARELSettings.errorReportingData,
        LORVARELSettings.analytics, batchCfg
      );
    }

    /// <summary>
    /// A second call throws; instance only reaches here while _instance is still null.
    /// </summary>
    public static LORVARELGame setup(
      bool portrait, int sleepTimeout, string[] configurationUrls, 
      Option<ErrorReportingData> errorReportingData, 
      Option<AnalyticsData> analyticsData, Option<BatchCfg> batchCfg
    ) {
      if (_instance != null) 
        throw new Exception("Already initialized, please use .instance!");
      _instance = new LORVARELGame(
        portrait, sleepTimeout, configurationUrls, 
        errorReportingData, analyticsData, batchCfg
      );
      return _instance;
    }

    /// <summary>
    /// Gives false until the ads future resolves, because suicided defaults to true. For example,
    /// with config loaded and no no-ads purchase at start, it stays false until ads complete
    /// unsuicided.
    /// </summary>
    public bool adsShown {
      get {
        var iapApplied = configuration.value
          .flatMap(cfg => cfg.iapData.noAdsPurchasedOnStart.value)
          .getOrElse(false);
        var suicided = ads.value.map(a => a.suicided).getOrElse(true);
        return !iapApplied && !suicided;
      }
    }

    public readonly bool portrait;
    public readonly ScreenOrientation[] screenOrientations;

    public readonly Future<LORVARELConfig> configuration;
    public readonly Future<LORVARELAds> ads;

    private LORVARELGame(
      bool portrait, int sleepTimeout, string[] configurationUrls, 
      Option<ErrorReportingData> errorReportingData, 
      Option<AnalyticsData> analyticsData, Option<BatchCfg> batchCfg
    ) {
      // Applied first so that later logging in this constructor already uses the configured level.
      ReadLogLevel.read().each(l => Log.defaultLogger.level = l);

      errorReportingData.each(eData => {
        var extraData = new SentryAPI.ExtraData(
          add => add("AnalyticsClientId", analyticsClientId)
        );

        // A reporter is registered only when a DSN is present: debug builds log errors and other
        // builds send them to the DSN's reporting URL.
        var onError = eData.sentryDsn.map(dsn => 
          Log.isDebug ?
            SentryAPI.createLogOnError(
              "tlpgame", dsn, eData.appInfo, extraData
            )
            : SentryAPI.createSendOnError(
              "tlpgame", dsn.reportingUrl, dsn.keys, eData.appInfo, extraData
            )
        );

        onError.each(f => {
          if (Log.isDebug) Log.rdebug("Registered sentry error reporter");
          ErrorReporter.registerToUnity(f);
        });
      });

      this.portrait = portrait;
      // Both allowed orientations match the autorotate flags set below, so the screen only turns
      // between the two orientations of the chosen mode.
      screenOrientations = portrait
        ? new[] { 
          ScreenOrientation.Portrait, ScreenOrientation.PortraitUpsideDown 
        }
        : new[] {
          ScreenOrientation.LandscapeLeft,
          ScreenOrientation.LandscapeRight
        };
      Screen.autorotateToLandscapeLeft = !portrait;
      Screen.autorotateToLandscapeRight = !portrait;
      Screen.autorotateToPortrait = portrait;
      Screen.autorotateToPortraitUpsideDown = portrait;

      Screen.sleepTimeout = sleepTimeout;

      // Without analytics data this falls back to the no-op client, so analytics is never null for
      // callers such as purchaseNoAds.
      analytics = analyticsData
        .map(ad => (com.beltelor.GoogleAnalytics.Client) 
          new com.beltelor.GoogleAnalytics.ClientImpl(
            ad.trackingId, analyticsClientId, ad.applicationName, 
            ad.applicationVersion
          )
        ).getOrElse(com.beltelor.GoogleAnalytics.ClientNoOpImpl.instance);

      batchCfg.each(BatchSupport.init);

      configuration = LORVARELConfig.apply(Log.defaultLogger, analytics, configurationUrls).dropError();
      // The editor always gets the logging ads implementation; otherwise the config's
      // adsEnabledWhen chooses it, and an unmatched subtype throws inside this flatMap.
      ads = configuration.flatMap(c => {
        if (Application.isEditor) return Future.successful<LORVARELAds>(new LorvarelAdsLoggerImpl());
        return c.adsEnabledWhen.match().returning<Future<LORVARELAds>>().
          when((AdsEnabledWhen.IfNotPurchased _) => 
            Future.successful<LORVARELAds>(new LorvarelAdsImpl(c))).
          when((AdsEnabledWhen.Never _) => 
            Future.successful<LORVARELAds>(new LorvarelAdsNoOpImpl())).
          when((AdsEnabledWhen.Unlicensed data) => checkLicense(c, data)).
          getOrElse(
            () => F.throws<Future<LORVARELAds>>(
              new ArgumentException("Unknown type: " + c.adsEnabledWhen)
            )
          );
      });
      // Only registers a completion callback; the audio and input hooks are wired once ads
      // resolve.
      setupDisablers(ads);

      ASync.onAppPause.subscribe(OnApplicationPause);

      if (DConsole.enabled) {
        var consoleRegistrar = 
          DConsole.instance.registrarFor(typeof(LORVARELGame).Name);
        consoleRegistrar.register("App Version", () => appVersion);
        consoleRegistrar.register(
          "LORVARELConfig Version", () => LORVARELConfig.currentVersion
        );
        consoleRegistrar.register("Analytics ID", () => analyticsClientId);
        consoleRegistrar.register(
          "Geocoding result", geocodingResult
        );
        DConsole.registerDebugSequence();
      }

      // Called once here because no pause event fires at startup, so the navigation bar is hidden
      // right away as well.
      OnApplicationPause(false);
    }

    /// <summary>
    /// Builds the sound and UI-input disablers from the ads signals, adding debug console toggles
    /// when the console is enabled.
    /// </summary>
    private static void setupDisablers(Future<LORVARELAds> adsF) {
      adsF.onComplete(a => {
        // Some only when the console is enabled, giving console signals plus a spinner flag.
        var disablersFromConsole = DConsole.enabled.opt(() => {
          var registrar = DConsole.instance.registrarFor(typeof(LORVARELGame).Name);

          var disableSound = RxRef.a(false);
          const string sGameSound = "game sound={0}";
          // The label shows the opposite of the stored value because the ref means "disable":
          // "game sound=False" sets disableSound to true.
          foreach (var b in AdNetworkProviderHelpers.bools) {
            registrar.register(
              string.Format(sGameSound, !b), () => { disableSound.value = b; }
            );
          }

          var disableUiInput = RxRef.a(false);
          const string sUiInput = "ui input={0}";
          foreach (var b in AdNetworkProviderHelpers.bools) {
            registrar.register(
              string.Format(sUiInput, !b), () => { disableUiInput.value = b; }
            );
          }

          var dConsoleShowSpinner = RxRef.a(false);
          const string sDConsoleShowSpinner = "show spinner={0}";
          // Unlike the two loops above, the spinner label is not inverted, since this ref holds
          // the spinner state itself.
          foreach (var b in AdNetworkProviderHelpers.bools) {
            registrar.register(
              string.Format(sDConsoleShowSpinner, b), 
              () => { dConsoleShowSpinner.value = b; }
            );
          }
          
          var signals = new AdNetworkSignals(disableUiInput, disableSound);
          return F.t(signals, dConsoleShowSpinner.toVal());
        });
        if (Log.isDebug) 
          Log.rdebug("DConsole signals: " + disablersFromConsole);
        // Ads block UI input while they ask for it or while an interstitial is loading, and the
        // spinner shows during that loading.
        var signalsFromAds = F.t(
          new AdNetworkSignals(
            new IRxVal<bool>[] { a.signals.disableUiInput, a.interstitialLoading }.anyOf(),
            a.signals.disableGameSound
          ), a.interstitialLoading
        );
        if (Log.isDebug) 
          Log.rdebug("Ads signals: " + signalsFromAds);

        // One or two tuples: the ads one, followed by the console one when it exists.
        var allSignals = signalsFromAds.Yield()
          .Concat(disablersFromConsole.asEnum());
        var combinedSignals = allSignals.Select(_ => _._1).fold();
        // The spinner shows if any source asks for it.
        var showSpinnerRx = allSignals.Select(_ => _._2).anyOf();

        disableGameSound(combinedSignals.disableGameSound);
        // Yields None while input is allowed, or Some(BlockUI) carrying the spinner flag while
        // input is blocked.
        var disableUIInputObs = combinedSignals.disableUiInput
          .zip(showSpinnerRx)
          .map(_ => _.ua((disableInput, showSpinner) =>
            disableInput.opt(new BlockUI(showSpinner))
          ));
        disableUIInput(disableUIInputObs);
      });
    }

    /// <summary>
    /// Each change stops the running fade and starts a 0.2 s fade. Disabling targets 0, and
    /// enabling targets the volume stored when the previous fade began, or 1 if none. Example: at
    /// volume 0.8, disabling stores 0.8 and fades to 0, and enabling fades back to 0.8.
    /// </summary>
    private static void disableGameSound(com.beltelor.LORVARELLib.Reactive.IObservable<bool> disabledObs) {
      var coroutineData = F.none<Tpl<float, Coroutine>>();
      disabledObs.subscribe(disabled => {
        if (Log.isDebug)
          Log.rdebug(string.Format("Disable Game Sound change: disabled={0}", disabled));
        coroutineData.each(_ => _._2.stop());
        const float duration = 0.2f;
        var start = AudioListener.volume;
        var coroutine = ASync.StartCoroutine(
          soundCoroutine(
            duration, disabled 
            ? 0f 
            : coroutineData.fold(1f, _ => _._1)
          )
        );
        coroutineData = F.t(start, coroutine).some();
      });
    }

    /// <summary>
    /// Lerps from the volume at start using frame deltaTime, then sets the target exactly so the
    /// end level is not missed between frames; a duration of zero or less sets it at once.
    /// </summary>
    private static IEnumerator soundCoroutine(
      float durationS, float targetLevel
    ) {
      var start = AudioListener.volume;
      for (var t = 0f; t < durationS; t += Time.deltaTime) {
        AudioListener.volume = Mathf.Lerp(start, targetLevel, t / durationS);
        yield return null;
      }
      AudioListener.volume = targetLevel;
    }

    /// <summary>
    /// Only one overlay is made; it is kept across scene loads and stays inactive until a Some
    /// arrives.
    /// </summary>
    private static void disableUIInput(com.beltelor.LORVARELLib.Reactive.IObservable<Option<BlockUI>> disabledObs) {
      var blockUI = UnityEngine.Object.Instantiate(
        Resources.Load<LORVARELGameBlockUI>("LORVARELGame BlockUI")
      );
      MonoBehaviour.DontDestroyOnLoad(blockUI.gameObject);
      blockUI.gameObject.SetActive(false);
      disabledObs.subscribe(disabled => {
        if (Log.isDebug)
          Log.rdebug(string.Format("Disable UI Input change: disabled={0}", disabled));
        blockUI.gameObject.SetActive(disabled.isDefined);
        disabled.each(cfg => {
          // The spinner is only updated while blocking; when input is allowed it keeps its last
          // state under the hidden overlay.
          blockUI.spinner.gameObject.SetActive(cfg.showSpinner);
        });
      });
    }

    /// <summary>
    /// Hides the Android navigation bar each time the app resumes.
    /// </summary>
    private void OnApplicationPause(bool paused) {
      if (!paused) {
        AndroidView.hideNavigationBar(LORVARELSettings.androidUseStableLayout);
      }
    }

    /// <summary>
    /// Any license error yields real ads, and a clean LVL result yields no-op ads. On other
    /// platforms it throws, which happens inside the ads flatMap.
    /// </summary>
    private static Future<LORVARELAds> checkLicense(
      LORVARELConfig config, AdsEnabledWhen.Unlicensed data
    ) {
      if (Application.platform == RuntimePlatform.Android)
        return LVLChecker.check(data.timeoutS, data.androidPublicKey)
          .map(errorOpt => errorOpt.fold(
            () => {
              if (Log.isDebug)
                Log.rdebug("LVL reported that this is a legit copy.");
              return (LORVARELAds) new LorvarelAdsNoOpImpl();
            },
            err => {
              if (Log.isDebug) Log.rdebug(err);
              var ads = (LORVARELAds) new LorvarelAdsImpl(config);
              return ads;
            }
          ));
      else
        throw new IllegalStateException(
          "License checking on " + Application.platform + " is not implemented!"
        );
    }

    /// <summary>
    /// True only on iOS or Android once billing support is known to be true; an unknown state
    /// counts as false.
    /// </summary>
    public bool canPurchaseNoAds {
      get {
        switch (Application.platform) {
          case RuntimePlatform.IPhonePlayer:
          case RuntimePlatform.Android:
            return TLPIAB.billingSupported.value.getOrElse(false);
        }
        return false;
      }
    }

    /// <summary>
    /// Returns false if the config is not loaded yet or the platform is unsupported. True only
    /// means the purchase was started: the outcome arrives later through analytics events and, on
    /// success, the ads suicide.
    /// </summary>
    public bool purchaseNoAds(string screenName) {
      var configOpt = configuration.value;
      if (configOpt.isEmpty) return false;
      var config = configOpt.get;

      switch (Application.platform) {
        case RuntimePlatform.IPhonePlayer:
        case RuntimePlatform.Android:
          analytics.Event(C_NO_ADS, "try-purchase", screenName);
          TLPIAB.purchased(TLPIAB.purchaseProduct(config.iapData.noAdsSku))
            .onComplete(purchased => {
              if (purchased.isDefined) {
                analytics.Event(C_NO_ADS, "success", screenName);
                Log.info("No ads IAP bought, ads suiciding");
                var _ads = ads;
                // Waits for the ads future, so a purchase that succeeds before ads resolve still
                // disables them once they do.
                _ads.onComplete(__ads => __ads.suicide());
              } else {
                Log.info("No ads purchase failed");
                analytics.Event(C_NO_ADS, "error", screenName);
              }
            });
          return true;
      }

      Log.error("Unsupported platform for no ads IAP: " + Application.platform);
      return false;
    }

    // Console Actions
    private Option<LORVARELConfig.GeocodeResult> geocodingResult() 
      => configuration.value.flatMap(c => c.geocodeResult);

    /// <summary>
    /// Input for the Google Analytics client; with none, the no-op client is used.
    /// </summary>
    public struct AnalyticsData {
      public readonly string trackingId, applicationName, applicationVersion;

      public AnalyticsData(
        string trackingId, string applicationName, string applicationVersion
      ) {
        this.trackingId = trackingId;
        this.applicationName = applicationName;
        this.applicationVersion = applicationVersion;
      }
    }

    /// <summary>
    /// Input for error reporting; a missing DSN means no reporter is registered.
    /// </summary>
    public struct ErrorReportingData {
      public readonly ErrorReporter.AppInfo appInfo;
      public readonly Option<SentryAPI.DSN> sentryDsn;

      public ErrorReportingData(
        ErrorReporter.AppInfo appInfo, Option<SentryAPI.DSN> sentryDsn
      ) {
        this.appInfo = appInfo;
        this.sentryDsn = sentryDsn;
      }
    }
  }
}
