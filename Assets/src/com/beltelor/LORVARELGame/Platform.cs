using UnityEngine;

namespace com.beltelor.LORVARELGame {
  /// <summary>Where the game runs, as the configuration server is told.</summary>
  public static class Platform {
    public static string name {
      get {
        switch (Application.platform) {
          case RuntimePlatform.Android: return "android";
          case RuntimePlatform.IPhonePlayer: return "ios";
          default: return Application.platform.ToString().ToLower();
        }
      }
    }

    /// <summary>The store the build is made for.</summary>
    public static string subname =>
      Application.platform == RuntimePlatform.IPhonePlayer ? "appstore" : "google";
  }
}
