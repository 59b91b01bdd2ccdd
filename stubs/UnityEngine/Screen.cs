// Stand-in for Unity: Screen (UnityEngine's), a fixed 1280x720 landscape screen.
namespace UnityEngine {
  public static class Screen {
    public static int width => 1280;
    public static int height => 720;
    /// <summary>
    /// Only stored here; Unity acts on these settings.
    /// </summary>
    public static bool autorotateToLandscapeLeft { get; set; }
    public static bool autorotateToLandscapeRight { get; set; }
    public static bool autorotateToPortrait { get; set; }
    public static bool autorotateToPortraitUpsideDown { get; set; }
    public static int sleepTimeout { get; set; }
  }

  public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }
}
