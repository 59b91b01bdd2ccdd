// Stand-in for Unity: Color.
namespace UnityEngine {
  public struct Color {
    public float r, g, b;

    public Color(float r, float g, float b) {
      this.r = r;
      this.g = g;
      this.b = b;
    }
  }
}
