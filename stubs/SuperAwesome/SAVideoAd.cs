// Stand-in for the SuperAwesome ad SDK: an ad loads on the next frame; playing it displays nothing.
namespace SuperAwesome {
  public class SAAd {}

  public interface SALoaderInterface {
    void didLoadAd(SAAd ad);
  }

  public interface SAAdInterface {}

  public interface SAVideoAdInterface {}

  public class SALoader {
    public void loadAd(int placementId, SALoaderInterface listener) =>
      ServiceStandIns.nextFrame(() => listener.didLoadAd(new SAAd()));
  }

  public class SAVideoAd {
    public SAAd ad;
    public bool isParentalGateEnabled;

    public void play() {}
  }

  public class SABannerAd {
    public enum BannerSize { W320_H50, W300_H50, W728_H90, W300_H250 }
  }
}
