// Stand-in for Unity: Rigidbody2D; each physics step applies gravity, forces and torque and moves the transform (no collisions).
using System;

namespace UnityEngine {
  public class Rigidbody2D : Component {
    public Vector2 velocity { get; set; }
    public float angularVelocity { get; set; }
    public Vector2 centerOfMass { get; set; }
    public bool isKinematic { get; }
    public CollisionDetectionMode2D collisionDetectionMode { get; set; }
    public RigidbodyInterpolation2D interpolation { get; set; }
    float _rotation;
    [NonSerialized] Vector2 force, next;
    [NonSerialized] float torque;

    public float rotation {
      get => _rotation;
      set {
        _rotation = value;
        var e = transform.eulerAngles;
        transform.eulerAngles = new Vector3(e.x, e.y, value);
      }
    }

    public void MoveRotation(float angle) => rotation = angle;
    public void AddForce(Vector2 force) => this.force += force;
    public void AddTorque(float torque, ForceMode2D mode) => this.torque += torque;

    public void AddForceAtPosition(Vector2 force, Vector2 position) {
      var r = position - (Vector2)transform.position - centerOfMass;
      this.force += force;
      torque += r.x * force.y - r.y * force.x;
    }

    /// <summary>Physics step, part one: new velocities and position (all bodies first, so moving a parent does not carry a child twice).</summary>
    internal void integrate(float dt) {
      velocity += (Physics2D.gravity + force) * dt;
      angularVelocity += torque * Mathf.Rad2Deg * dt;
      force = Vector2.zero;
      torque = 0;
      next = (Vector2)transform.position + velocity * dt;
    }

    internal void move(float dt) {
      rotation += angularVelocity * dt;
      transform.position = new Vector3(next.x, next.y, transform.position.z);
    }
  }

  public enum ForceMode2D { Force }
  public enum CollisionDetectionMode2D { Continuous }
  public enum RigidbodyInterpolation2D { Interpolate }
}
