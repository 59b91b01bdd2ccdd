namespace com.beltelor.GoogleAnalytics {
  /// <summary>A custom dimension of the hits.</summary>
  public interface IDimension {}
}
