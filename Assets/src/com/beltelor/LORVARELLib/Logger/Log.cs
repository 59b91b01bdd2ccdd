using System;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Logger {
  public static class Log {
    public enum Level { DEBUG, INFO, WARN, ERROR }

    public static readonly ILog defaultLogger = new UnityLog();

    public static bool isDebug => defaultLogger.isDebug;
    public static bool isInfo => defaultLogger.isInfo;

    /// <summary>Debug message that is kept in release builds too; callers check isDebug.</summary>
    public static void rdebug(string msg) { defaultLogger.debug(msg); }
    public static void info(string msg) { defaultLogger.info(msg); }
    public static void info(Exception e) { defaultLogger.info(e.ToString()); }
    public static void warn(Exception e) { defaultLogger.warn(e.ToString()); }
    public static void error(string msg) { defaultLogger.error(msg); }
    public static void error(Exception e) { defaultLogger.error(e.ToString()); }

    class UnityLog : ILog {
      public Level level { get; set; } = Debug.isDebugBuild ? Level.DEBUG : Level.INFO;
      public bool isDebug => level <= Level.DEBUG;
      public bool isInfo => level <= Level.INFO;

      public void debug(string msg) { if (isDebug) Debug.Log("[DEBUG] " + msg); }
      public void info(string msg) { if (isInfo) Debug.Log("[INFO] " + msg); }
      public void warn(string msg) { if (level <= Level.WARN) Debug.LogWarning(msg); }
      public void error(string msg) { Debug.LogError(msg); }
    }
  }
}
