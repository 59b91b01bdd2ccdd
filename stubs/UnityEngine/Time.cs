// Stand-in for Unity: Time, advanced by the host's player loop (UnityStandIn.Host.frame).
namespace UnityEngine {
  public static class Time {
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
    public static float unscaledDeltaTime { get; internal set; }
    public static float realtimeSinceStartup { get; internal set; }
    public static float fixedDeltaTime => 0.02f;
    public static float timeScale { get; set; } = 1;
    public static int frameCount { get; internal set; }
  }
}
