using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Utils {
  /** The strength of each hit, measured as the relative speed of the two bodies. */
  public class MotorcycleCollision2DForce : MonoBehaviour {
    readonly Subject<float> _collisionForce = new Subject<float>();
    public IObservable<float> collisionForce => _collisionForce;

    void OnCollisionEnter2D(Collision2D col) {
      _collisionForce.push(col.relativeVelocity.magnitude);
    }
  }
}
