// Stand-in for Unity: Collider2D; contacts are reported by the host (UnityStandIn.Host.collide/triggerEnter...).
namespace UnityEngine {
  public class Collider2D : Behaviour {
    public PhysicsMaterial2D sharedMaterial { get; set; }
  }
}
