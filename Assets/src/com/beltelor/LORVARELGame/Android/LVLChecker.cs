using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELGame.Android {
  /// <summary>Asks the Android licence service whether this copy was bought.</summary>
  public static class LVLChecker {
    /// <returns>None for a licensed copy, else why it is not (refused, error or no answer in time).</returns>
    public static Future<Option<string>> check(float timeoutS, string androidPublicKey) =>
      Future<Option<string>>.async(p => LicenseChecker.checkAccess(
        androidPublicKey,
        allow: () => p.complete(F.none<string>()),
        dontAllow: reason => p.complete(F.some("Not licensed, reason " + reason))
      )).timeout(timeoutS, () => "License check timed out after " + timeoutS + "s")
        .map(e => e.fold(err => F.some(err), o => o));
  }
}
