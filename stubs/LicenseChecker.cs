// Stand-in for the Android licence verification service: it always refuses, on the next frame.
using System;

public static class LicenseChecker {
  const int NOT_LICENSED = 0x0231;

  public static void checkAccess(string publicKey, Action allow, Action<int> dontAllow) =>
    ServiceStandIns.nextFrame(() => dontAllow(NOT_LICENSED));
}
