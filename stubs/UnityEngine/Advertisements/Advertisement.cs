// Stand-in for Unity Ads: an ad is ready once initialised; a shown ad finishes on the next frame; nothing is displayed.
using System;

namespace UnityEngine.Advertisements {
  public enum ShowResult { Finished }

  public class ShowOptions {
    public Action<ShowResult> resultCallback { get; set; }
  }

  public static class Advertisement {
    static bool initialized;

    public static void Initialize(string gameId, bool testMode) => initialized = true;

    public static bool IsReady(string zoneId) => initialized;

    public static void Show(string zoneId, ShowOptions options) =>
      ServiceStandIns.nextFrame(() => options.resultCallback?.Invoke(ShowResult.Finished));
  }
}
