// Stand-in for Unity: Sprite (no image).
namespace UnityEngine {
  public class Sprite : Object { }
}
