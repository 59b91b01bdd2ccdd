using com.beltelor.LORVARELLib.Concurrent;

namespace com.beltelor.LORVARELLib.Retry {
  /// <summary>
  /// start() calls run. When that attempt fails, its code calls failure: run is called again after
  /// delayInSecs, or, after maxRetries retries, onGaveUp gets the failure's message.
  /// </summary>
  public class Retry<A> {
    readonly int maxRetries;
    readonly float delayInSecs;
    readonly Act run;
    readonly Act<A> onGaveUp;
    int retries;

    public Retry(int maxRetries, float delayInSecs, Act run, Act<A> onGaveUp) {
      this.maxRetries = maxRetries;
      this.delayInSecs = delayInSecs;
      this.run = run;
      this.onGaveUp = onGaveUp;
    }

    public void start() {
      retries = 0;
      run();
    }

    public void failure(Fn<A> message) {
      if (retries < maxRetries) {
        retries++;
        ASync.WithDelay(delayInSecs, () => run());
      }
      else onGaveUp(message());
    }
  }
}
