// Stand-in for Unity: PhysicsMaterial2D.
namespace UnityEngine {
  public class PhysicsMaterial2D : Object {
    public float friction { get; set; }
    public float bounciness { get; set; }
  }
}
