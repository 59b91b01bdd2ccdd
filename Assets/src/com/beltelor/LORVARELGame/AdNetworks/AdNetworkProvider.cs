/*
 * Decides at startup, for each network, whether to start it and which kinds of ads to expose. A
 * Factory pairs a network with the platforms it runs on, an init function that produces
 * network-specific Data and optional signals, and optional builders for banner, interstitial,
 * rewarded and offerwall ads. create checks the configuration first and calls init only when
 * something is wanted, then builds every enabled kind from the same Data.
 */
using System.Linq;
using com.beltelor.LORVARELGame.Config;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELGame.AdNetworks {
  /// <summary>One started ad network: what it can show, as the configuration enabled it.</summary>
  public class AdNetworkProvider {
    public interface IFactory {
      AdNetwork network { get; }
      /// <summary>
      /// None when the network does not run on this platform, the configuration enables none of
      /// its kinds of ads (and does not force its initialisation), or it could not start.
      /// </summary>
      Option<AdNetworkProvider> create(LORVARELConfig config);
    }

    /// <summary>
    /// Result of starting a network: its own Data handle, which all the ad builders share, and
    /// optional signals.
    /// </summary>
    public struct InitData<Data> {
      public readonly Data data;
      public readonly Option<AdNetworkSignals> signals;

      public InitData(Data data, Option<AdNetworkSignals> signals) {
        this.data = data;
        this.signals = signals;
      }
    }

    public class Factory<Data> : IFactory {
      public AdNetwork network { get; }
      readonly RuntimePlatform[] platforms;
      readonly Fn<LORVARELConfig, Option<InitData<Data>>> init;
      readonly Fn<Data, BannerCfg.Type, BannerFns> banner;
      readonly Fn<Data, InterstitialFns> inters;
      readonly Fn<Data, IncentivizedFns> incentivized;
      readonly Fn<Data, Offerwall> offerwall;

      /// <summary>
      /// Overload for networks whose start always yields data: it wraps the result in some, so init
      /// never makes create return none.
      /// </summary>
      public Factory(
        AdNetwork network, RuntimePlatform[] platforms, Fn<LORVARELConfig, InitData<Data>> create,
        Fn<Data, BannerCfg.Type, BannerFns> banner = null, Fn<Data, InterstitialFns> inters = null,
        Fn<Data, IncentivizedFns> incentivized = null, Fn<Data, Offerwall> offerwall = null
      ) : this(network, platforms, c => F.some(create(c)), banner, inters, incentivized, offerwall) {}

      public Factory(
        AdNetwork network, RuntimePlatform[] platforms, Fn<LORVARELConfig, Option<InitData<Data>>> create,
        Fn<Data, BannerCfg.Type, BannerFns> banner = null, Fn<Data, InterstitialFns> inters = null,
        Fn<Data, IncentivizedFns> incentivized = null, Fn<Data, Offerwall> offerwall = null
      ) {
        this.network = network;
        this.platforms = platforms;
        init = create;
        this.banner = banner;
        this.inters = inters;
        this.incentivized = incentivized;
        this.offerwall = offerwall;
      }

      public Option<AdNetworkProvider> create(LORVARELConfig config) {
        // A banner counts only if the configuration gives a banner type and this network has a
        // banner builder.
        var bannerType = config.adNetBannerType(network).filter(_ => banner != null);
        var useInters = inters != null && config.adNetInterstitialsEnabled(network);
        var useIncentivized = incentivized != null && config.adNetIncentivizedEnabled(network);
        var useOfferwall = offerwall != null && config.adNetOfferwallEnabled(network);
        // A force-initialised network starts even with no ad kind enabled; its provider then holds
        // only the signals and empty ad options.
        var wanted =
          bannerType.isDefined || useInters || useIncentivized || useOfferwall ||
          config.forceInitAdNetworks.networks.Contains(network);
        // Either a configuration miss or an unsupported platform returns none without calling
        // init, so such a network is never started.
        if (!wanted || !platforms.Contains(Application.platform)) return F.none<AdNetworkProvider>();
        // If init gives none, the whole provider is none; otherwise each kind is built only when
        // enabled, so with only interstitials enabled, only interstitial is some.
        return init(config).map(d => new AdNetworkProvider(
          d.signals,
          bannerType.map(t => banner(d.data, t)),
          useInters.opt(() => inters(d.data)),
          useIncentivized.opt(() => incentivized(d.data)),
          useOfferwall.opt(() => offerwall(d.data))
        ));
      }
    }

    /// <summary>
    /// An option left none means the configuration did not enable that kind of ad, or the factory
    /// had no builder for it.
    /// </summary>
    public readonly Option<AdNetworkSignals> signals;
    public readonly Option<BannerFns> banner;
    public readonly Option<InterstitialFns> interstitial;
    public readonly Option<IncentivizedFns> incentivized;
    public readonly Option<Offerwall> offerwall;

    public AdNetworkProvider(
      Option<AdNetworkSignals> signals, Option<BannerFns> banner, Option<InterstitialFns> interstitial,
      Option<IncentivizedFns> incentivized, Option<Offerwall> offerwall
    ) {
      this.signals = signals;
      this.banner = banner;
      this.interstitial = interstitial;
      this.incentivized = incentivized;
      this.offerwall = offerwall;
    }
  }
}
