// Stand-in for Unity: SpriteRenderer.
namespace UnityEngine {
  public class SpriteRenderer : Renderer {
    public Sprite sprite { get; set; }
  }
}
