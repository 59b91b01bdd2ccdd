/*
 * init ignores its configuration and only logs an error.
 */
using com.beltelor.LORVARELLib.Logger;

namespace com.beltelor.LORVARELGame {
  public static class BatchSupport {
    public static void init(BatchCfg cfg) => Log.error("Batch is not part of this build");
  }
}
