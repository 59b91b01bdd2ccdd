/*
 * Turns pointer clicks on this object into Unit pushes to onClick subscribers.
 */
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.beltelor.LORVARELLib.Components {
  public class UIClickForwarder : MonoBehaviour, IPointerClickHandler {
    Subject<Unit> subject = new Subject<Unit>();

    /// <summary>
    /// Reads the current subject, so subscribers added before reset stay on the old subject and get
    /// no more clicks.
    /// </summary>
    public IObservable<Unit> onClick => subject;

    public void OnPointerClick(PointerEventData e) { subject.push(F.unit); }

    /// <summary>Drops every subscriber.</summary>
    public void reset() { subject = new Subject<Unit>(); }
  }
}
