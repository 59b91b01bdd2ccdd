/*
 * Enumeration of the supported ad networks, TestNetwork included; AdNetworkNames maps each one to
 * its configuration name.
 */
namespace com.beltelor.LORVARELGame.AdNetworks {
  public enum AdNetwork {
    AdMob, AdBuddiz, UnityAds, AppLovin, Chartboost, RevMob, Vungle, AdColony, InMobi, Inneractive,
    MoPub, StartApp, Kidoz, OGury, Supersonic, SupersonicVideo, Smaato, SuperAwesome, SuperAwesomeVideo,
    InLocoMedia, WapStart, WapStart2, TestNetwork
  }
}
