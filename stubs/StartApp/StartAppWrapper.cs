// Stand-in for the StartApp SDK's wrapper: only the ad settings the configuration names.
namespace StartApp {
  public class StartAppWrapper {
    public enum BannerType { AUTOMATIC, STANDARD, THREED }
    public enum InterstitialMode { AUTOMATIC, FULL_PAGE, OVERLAY, OFFER_WALL }
  }
}
