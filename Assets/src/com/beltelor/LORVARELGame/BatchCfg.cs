namespace com.beltelor.LORVARELGame {
  /// <summary>Settings of the redeem-code service; this build has none (Batch is off).</summary>
  public class BatchCfg {}
}
