/*
 * Client that ignores every event; one shared instance is enough because it holds no state.
 */
namespace com.beltelor.GoogleAnalytics {
  public class ClientNoOpImpl : Client {
    public static readonly ClientNoOpImpl instance = new ClientNoOpImpl();

    public void Event(string category, string action, string label) {}
  }
}
