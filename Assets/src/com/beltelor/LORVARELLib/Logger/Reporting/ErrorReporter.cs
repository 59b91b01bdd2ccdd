using UnityEngine;

namespace com.beltelor.LORVARELLib.Logger.Reporting {
  public static class ErrorReporter {
    public class AppInfo {
      public readonly string bundleIdentifier, bundleVersion, productName;

      public AppInfo(string bundleIdentifier, string bundleVersion, string productName) {
        this.bundleIdentifier = bundleIdentifier;
        this.bundleVersion = bundleVersion;
        this.productName = productName;
      }
    }

    public delegate void OnError(LogType type, string message, string stackTrace);

    /// <summary>Errors, asserts and exceptions that reach Unity's log go to onError.</summary>
    public static void registerToUnity(OnError onError) {
      Application.logMessageReceived += (message, stackTrace, type) => {
        if (type == LogType.Error || type == LogType.Assert || type == LogType.Exception)
          onError(type, message, stackTrace);
      };
    }
  }
}
