// Stand-in for Unity: Color.
namespace UnityEngine {
  public struct Color {
    public float r, g, b, a;

    public Color(float r, float g, float b, float a = 1) {
      this.r = r;
      this.g = g;
      this.b = b;
      this.a = a;
    }
  }
}
