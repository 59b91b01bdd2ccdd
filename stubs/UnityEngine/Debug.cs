// Stand-in for Unity: Debug; lines go to UnityStandIn.Host.log (the console by default) and Application.logMessageReceived.
using System;
using UnityStandIn;

namespace UnityEngine {
  public static class Debug {
    /// <summary>
    /// This property is settable here and true by default; Unity's is read-only and set by the
    /// build.
    /// </summary>
    public static bool isDebugBuild { get; set; } = true;

    public static void Log(object message) => write(message, LogType.Log);
    public static void LogWarning(object message) => write(message, LogType.Warning);
    public static void LogError(object message) => write(message, LogType.Error);
    public static void LogException(Exception e) => write(e, LogType.Exception);

    static void write(object message, LogType type) {
      var s = $"{message}";
      Host.log?.Invoke(type == LogType.Log ? s : $"{type}: {s}");
      Application.log(s, type);
    }
  }
}
