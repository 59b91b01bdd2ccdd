using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELGame.AdNetworks {
  public static class AdNetworkSignalsExts {
    /// <summary>Each signal is on while any of the given ones is.</summary>
    public static AdNetworkSignals fold(this IEnumerable<AdNetworkSignals> signals) {
      var list = signals.ToList();
      return new AdNetworkSignals(
        list.Select(s => s.disableUiInput).anyOf(), list.Select(s => s.disableGameSound).anyOf()
      );
    }
  }
}
