using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELGame.Config {
  public class IAPData {
    public readonly string noAdsSku;
    /// <summary>The stored purchase state, updated as purchases and inventories arrive.</summary>
    public readonly IRxVal<bool> noAdsPurchased;
    /// <summary>What the store answered when asked at start.</summary>
    public readonly Future<bool> noAdsPurchasedOnStart;

    public IAPData(string noAdsSku) {
      this.noAdsSku = noAdsSku;
      noAdsPurchased = TLPIAB.purchaseState(noAdsSku);
      noAdsPurchasedOnStart = TLPIAB.querySKUpurchased(noAdsSku);
    }
  }
}
