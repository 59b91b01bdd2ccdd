using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELGame.AdNetworks {
  /// <summary>
  /// Left: the game draws its own offerwall button, whose click runs this to show the wall.
  /// Right: the network draws its own button, which the game only enables or disables.
  /// </summary>
  public class Offerwall {
    public interface ISdkButton { void setEnabled(bool enabled); }

    public readonly AdNetwork network;
    public readonly Either<Act, ISdkButton> fns;
  }
}
