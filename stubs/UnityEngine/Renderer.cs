// Stand-in for Unity: Renderer (nothing is drawn).
namespace UnityEngine {
  public class Renderer : Component {
    public Material sharedMaterial { get; set; }
  }
}
