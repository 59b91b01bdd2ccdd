/*
 * Republishes Unity's 2D collision callbacks as streams: collisionEnter fires once for each new
 * contact, and collisionEnterStay also receives that contact.
 */
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Utils {
  public class Collision2DObs : MonoBehaviour {
    readonly Subject<Collision2D> _collisionEnter = new Subject<Collision2D>();
    readonly Subject<Collision2D> _collisionEnterStay = new Subject<Collision2D>();
    public IObservable<Collision2D> collisionEnter => _collisionEnter;
    /** Fires on the first contact and on every step the contact lasts. */
    public IObservable<Collision2D> collisionEnterStay => _collisionEnterStay;

    void OnCollisionEnter2D(Collision2D col) {
      _collisionEnter.push(col);
      // Pushed here as well because Unity's stay callback does not run on the entering step, and
      // collisionEnterStay must include it.
      _collisionEnterStay.push(col);
    }

    void OnCollisionStay2D(Collision2D col) {
      _collisionEnterStay.push(col);
    }
  }
}
