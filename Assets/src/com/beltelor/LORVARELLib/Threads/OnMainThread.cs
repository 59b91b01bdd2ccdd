namespace com.beltelor.LORVARELLib.Threads {
  /// <summary>Nothing in this build hands work to the main thread, so there is nothing to set up.</summary>
  public static class OnMainThread {
    public static void init() {}
  }
}
