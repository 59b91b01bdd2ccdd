// Stand-in for Unity: Collision2D, the details of a contact the host reports.
namespace UnityEngine {
  public class Collision2D {
    public GameObject gameObject { get; set; }
    public Collider2D collider { get; set; }
    public Rigidbody2D rigidbody { get; set; }
    public Vector2 relativeVelocity { get; set; }
  }
}
