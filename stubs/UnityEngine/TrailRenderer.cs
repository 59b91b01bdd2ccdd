// Stand-in for Unity: TrailRenderer.
namespace UnityEngine {
  public class TrailRenderer : Renderer {
    public float startWidth { get; set; }
    public float endWidth { get; set; }
  }
}
