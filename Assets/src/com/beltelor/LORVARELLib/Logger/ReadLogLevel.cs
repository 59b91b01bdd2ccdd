using System;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Logger {
  public static class ReadLogLevel {
    /// <summary>The LOG_LEVEL environment variable: debug, info, warn or error.</summary>
    public static Option<Log.Level> read() {
      Log.Level level;
      return Enum.TryParse(Environment.GetEnvironmentVariable("LOG_LEVEL"), true, out level)
        ? F.some(level) : F.none<Log.Level>();
    }
  }
}
