namespace com.beltelor.GoogleAnalytics {
  public interface Client {
    /// <param name="label">May be null.</param>
    void Event(string category, string action, string label);
  }
}
