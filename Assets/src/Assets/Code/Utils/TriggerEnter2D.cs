/*
 * Republishes Unity's OnTriggerEnter2D as a stream of the colliders that enter this object's
 * trigger.
 */
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Utils {
  public class TriggerEnter2D : MonoBehaviour {
    readonly Subject<Collider2D> _triggerEnter = new Subject<Collider2D>();
    public IObservable<Collider2D> triggerEnter => _triggerEnter;

    void OnTriggerEnter2D(Collider2D other) {
      _triggerEnter.push(other);
    }
  }
}
