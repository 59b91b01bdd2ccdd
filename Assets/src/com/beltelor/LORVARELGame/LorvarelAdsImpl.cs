/*
 * Starts every ad network the config enables and routes banner, interstitial, incentivized and
 * offerwall requests to them. The constructor runs each factory once, keeps the providers that
 * started and splits their parts into one list per kind of ad. Each show call then walks its list
 * in the config's network order until one network succeeds. Shared state is the shown banner, the
 * interstitial loading flag and the time of the last interstitial; suicide, called once no-ads is
 * bought, makes later banner and interstitial calls return false.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Config;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.LORVARELGame {
  /// <summary>
  /// Ads as the configuration sets them: every known network that runs on this platform and has a
  /// kind of ad enabled is started, and each show tries the enabled networks in an order drawn by
  /// their weights until one shows. Ads stop once no-ads is bought.
  /// </summary>
  public class LorvarelAdsImpl : LORVARELAds {
    readonly LORVARELConfig cfg;
    readonly List<InterstitialFns> interstitials;
    readonly List<IncentivizedFns> incentivizeds;
    readonly List<BannerFns> banners;
    /// <summary>
    /// True while an interstitial attempt runs; it blocks a second attempt and is exposed read-only
    /// as interstitialLoading.
    /// </summary>
    readonly IRxRef<bool> loading = RxRef.a(false);
    readonly float startedAt = Time.time;
    /// <summary>
    /// Negative infinity, so the cooldown never blocks the first interstitial.
    /// </summary>
    float lastInterstitialAt = float.NegativeInfinity;
    Option<BannerFns> shownBanner = F.none<BannerFns>();

    public bool suicided { get; private set; }
    public IRxVal<bool> interstitialLoading { get; }
    public IRxVal<bool> incentivizedAdAvailable { get; }
    public Future<Option<Offerwall>> offerwall { get; }
    public AdNetworkSignals signals { get; }

    public LorvarelAdsImpl(LORVARELConfig cfg) {
      this.cfg = cfg;
      interstitialLoading = loading.toVal();
      // SupersonicAdNet relies on SupersonicVideoAdNet having started the Supersonic agent.
      var factories = new[] {
        SupersonicVideoAdNet.factory, SupersonicAdNet.factory, VungleAdNet.factory, UnityAdsAdNet.factory,
        WapStartAdNet.createFactory(AdNetwork.WapStart, c => c.wapStartCfg),
        WapStartAdNet.createFactory(AdNetwork.WapStart2, c => c.wapStartCfg2),
        SuperAwesomeVideoAdNet.factory, TestAdNet.factory
      };
      // A factory's create gives none when its network doesn't start, and those are dropped;
      // factory order is kept.
      var started = factories
        .Select(f => F.t(f.network, f.create(cfg)))
        .Where(t => t._2.isDefined)
        .ToList();
      Log.info("Ad networks started: " + string.Join(", ", started.Select(t => t._1)));
      var providers = started.Select(t => t._2.get).ToList();

      interstitials = providers.SelectMany(p => p.interstitial.asEnum()).ToList();
      incentivizeds = providers.SelectMany(p => p.incentivized.asEnum()).ToList();
      banners = providers.SelectMany(p => p.banner.asEnum()).ToList();
      signals = providers.SelectMany(p => p.signals.asEnum()).fold();
      incentivizedAdAvailable = incentivizeds.Select(i => i.hasAd).anyOf();

      var offerwalls = providers.SelectMany(p => p.offerwall.asEnum()).ToList();
      // Takes offerwall networks in an order drawn from the configured weights and returns the
      // first started offerwall whose network comes up, or none if no started one matches.
      Fn<Option<Offerwall>> pickOfferwall = () => F.opt(
        AdNetworkEmitter.weightedOrder(
          cfg.offerwalls.entries.Select(e => new KeyValuePair<AdNetwork, float>(e.type, e.weight))
        ).SelectMany(n => offerwalls.Where(o => o.network == n)).FirstOrDefault()
      );
      // With disableForNoAds, the choice waits for the purchase state known at start and gives
      // none if no-ads was bought; otherwise the choice is made now.
      offerwall = cfg.offerwalls.disableForNoAds
        ? cfg.iapData.noAdsPurchasedOnStart.map(bought => bought ? F.none<Offerwall>() : pickOfferwall())
        : Future.successful(pickOfferwall());

      // The reload loop starts only if interstitials are configured, and ASync.init must already
      // have run.
      cfg.interstitials.each(ic => ASync.StartCoroutine(refreshInterstitials(ic.refreshPeriod)));
      cfg.iapData.noAdsPurchased.subscribe(bought => { if (bought) suicide(); });
    }

    /// <summary>
    /// Refreshes every interstitial network at once, then every periodS seconds, and never stops.
    /// </summary>
    IEnumerator refreshInterstitials(float periodS) {
      while (true) {
        foreach (var i in interstitials) i.refresh();
        yield return new WaitForSeconds(periodS);
      }
    }

    /// <summary>
    /// Lists fns in the emitter's network order, grouping all fns of a network where it comes up;
    /// an absent emitter gives nothing, so that kind of ad never shows.
    /// </summary>
    static IEnumerable<A> inOrder<A>(Option<AdNetworkEmitter> emitter, List<A> fns, Fn<A, AdNetwork> network) =>
      emitter.fold(Enumerable.Empty<A>(), e => e.randomOrder().SelectMany(n => fns.Where(f => network(f) == n)));

    /// <summary>
    /// Runs tries one at a time and starts the next only after the previous one completed false.
    /// For example, with three tries where the second shows, the result is true and the third is
    /// never called; all false, or no tries, gives false.
    /// </summary>
    static Future<bool> firstShown(List<Fn<Future<bool>>> tries, int idx) =>
      idx >= tries.Count
        ? Future.successful(false)
        : tries[idx]().flatMap(shown => shown ? Future.successful(true) : firstShown(tries, idx + 1));

    /// <summary>
    /// Later calls return at once; the banner is hidden before the flag is set.
    /// </summary>
    public void suicide() {
      if (suicided) return;
      Log.info("Ads suicided");
      hideBanner();
      suicided = true;
    }

    /// <summary>
    /// Hides any current banner, then calls show on each network in order until one returns true.
    /// Returns false if none did or if ads are off.
    /// </summary>
    public bool showBanner() {
      if (suicided) return false;
      hideBanner();
      shownBanner = F.opt(
        inOrder(cfg.banner.map(b => b.adNetworks), banners, b => b.network).FirstOrDefault(b => b.show())
      );
      return shownBanner.isDefined;
    }

    public void hideBanner() {
      shownBanner.each(b => b.hide());
      shownBanner = F.none<BannerFns>();
    }

    /// <summary>
    /// Example with firstInterstitialDelay 30 and cooldown 60 from a start at 0: a call at 20 gives
    /// false and a call at 40 tries; if that ad shows at 40, calls before 100 give false. Without
    /// an interstitials config this always gives false.
    /// </summary>
    public Future<bool> showInterstitial() {
      var now = Time.time;
      var canShow =
        !suicided && !loading.value && cfg.interstitials.fold(false, ic =>
          now >= startedAt + ic.firstInterstitialDelay && now >= lastInterstitialAt + ic.cooldownBetweenInterstitials
        );
      if (!canShow) return Future.successful(false);
      // Set before trying, so a call made during the attempt returns false.
      loading.value = true;
      var shownF = firstShown(
        inOrder(cfg.interstitials.map(ic => ic.adNetworks), interstitials, i => i.network)
          .Select(i => i.tryShow).ToList(), 0
      );
      // Clears the flag whatever the result; only a shown ad restarts the cooldown.
      shownF.onComplete(shown => {
        loading.value = false;
        if (shown) lastInterstitialAt = Time.time;
      });
      return shownF;
    }

    /// <summary>
    /// Skips networks with no loaded ad and tries only the first one left, because Select is lazy
    /// and First calls tryShow once. No candidate gives false.
    /// </summary>
    public Future<bool> showIncentivized() =>
      inOrder(cfg.incentivized.map(ic => ic.adNetworks), incentivizeds, i => i.network)
        .Where(i => i.hasAd.value)
        .Select(i => i.tryShow())
        .DefaultIfEmpty(Future.successful(false))
        .First();
  }
}
