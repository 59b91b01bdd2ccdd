/*
 * Two-way lookup between AdNetwork values and their configuration strings, built once from a
 * single table. Map keeps the given dictionary and derives the reverse one from it, so the two
 * directions always agree.
 */
using System.Collections.Generic;
using System.Linq;

namespace com.beltelor.LORVARELGame.AdNetworks {
  /// <summary>
  /// Names of the networks in the configuration: the "ads.&lt;name&gt;" sections, force-init-networks
  /// and the emitter and offerwall entries. An unknown name throws.
  /// </summary>
  public static class AdNetworkNames {
    public static readonly Map map = new Map(new Dictionary<AdNetwork, string> {
      {AdNetwork.AdMob, "admob"}, {AdNetwork.AdBuddiz, "adbuddiz"}, {AdNetwork.UnityAds, "unity-ads"},
      {AdNetwork.AppLovin, "applovin"}, {AdNetwork.Chartboost, "chartboost"}, {AdNetwork.RevMob, "revmob"},
      {AdNetwork.Vungle, "vungle"}, {AdNetwork.AdColony, "adcolony"}, {AdNetwork.InMobi, "inmobi"},
      {AdNetwork.Inneractive, "inneractive"}, {AdNetwork.MoPub, "mopub"}, {AdNetwork.StartApp, "startapp"},
      {AdNetwork.Kidoz, "kidoz"}, {AdNetwork.OGury, "ogury"}, {AdNetwork.Supersonic, "supersonic"},
      {AdNetwork.SupersonicVideo, "supersonic-video"}, {AdNetwork.Smaato, "smaato"},
      {AdNetwork.SuperAwesome, "superawesome"}, {AdNetwork.SuperAwesomeVideo, "superawesome-video"},
      {AdNetwork.InLocoMedia, "inlocomedia"}, {AdNetwork.WapStart, "wapstart"},
      {AdNetwork.WapStart2, "wapstart2"}, {AdNetwork.TestNetwork, "test"}
    });

    public class Map {
      readonly Dictionary<AdNetwork, string> names;
      readonly Dictionary<string, AdNetwork> networks;

      public Map(Dictionary<AdNetwork, string> names) {
        this.names = names;
        // Reversing needs unique names: if two networks had the same string, ToDictionary would
        // throw when the map is built.
        networks = names.ToDictionary(kv => kv.Value, kv => kv.Key);
      }

      public string this[AdNetwork network] => names[network];
      /// <summary>
      /// Lookup by name uses the default case-sensitive comparer, so "Admob" does not match
      /// "admob".
      /// </summary>
      public AdNetwork this[string name] => networks[name];
    }
  }
}
