using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELGame.Config {
  public partial class LORVARELConfig {
    public static int currentVersion => version;

    /// <summary>Why the configuration could not be applied.</summary>
    public abstract class ApplyError {
      /// <summary>
      /// Some when the error is in the configuration itself (bad content, or reading it failed),
      /// which a programmer must fix; None when the servers could not be reached.
      /// </summary>
      public Option<string> programmerErrorMessage() =>
        this is ApplyConfigError ace ? ace.contentError.map(e => e.ToString()) : F.some(ToString());
    }
  }
}
