// Stand-in for Unity: Camera (nothing is drawn).
namespace UnityEngine {
  public class Camera : Behaviour {
    public TransparencySortMode transparencySortMode { get; set; }
    public int cullingMask { get; set; } = -1;
  }

  public enum TransparencySortMode { Orthographic }
}
