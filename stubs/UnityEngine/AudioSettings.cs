// Stand-in for Unity: AudioSettings; the audio clock is the host's real-time clock.
namespace UnityEngine {
  public static class AudioSettings {
    public static double dspTime => Time.realtimeSinceStartup;
  }
}
