/*
 * Variants of IAdsEnabledWhen that are told apart by type; only Unlicensed carries data, a public
 * key and a timeout in seconds. ToString names the variant and leaves the key out of logs.
 */
namespace com.beltelor.LORVARELGame.Config {
  public static class AdsEnabledWhen {
    public class Never : IAdsEnabledWhen {
      public override string ToString() => nameof(Never);
    }

    public class IfNotPurchased : IAdsEnabledWhen {
      public override string ToString() => nameof(IfNotPurchased);
    }

    /// <summary>Ads are shown when the licence check does not confirm a bought copy.</summary>
    public class Unlicensed : IAdsEnabledWhen {
      public readonly string androidPublicKey;
      public readonly float timeoutS;

      public Unlicensed(string androidPublicKey, float timeoutS) {
        this.androidPublicKey = androidPublicKey;
        this.timeoutS = timeoutS;
      }

      public override string ToString() => $"{nameof(Unlicensed)}[{nameof(timeoutS)}: {timeoutS}]";
    }
  }
}
