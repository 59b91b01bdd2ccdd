// Stand-in for Unity: AudioClip (no samples, only a length).
namespace UnityEngine {
  public class AudioClip : Object {
    public float length { get; set; }
  }
}
