namespace com.beltelor.LORVARELLib.Logger {
  public interface ILog {
    Log.Level level { get; set; }
    bool isDebug { get; }
    bool isInfo { get; }
    void debug(string msg);
    void info(string msg);
    void warn(string msg);
    void error(string msg);
  }
}
