// Stand-in for Unity: Physics2D, the world's gravity.
namespace UnityEngine {
  public static class Physics2D {
    public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
  }
}
