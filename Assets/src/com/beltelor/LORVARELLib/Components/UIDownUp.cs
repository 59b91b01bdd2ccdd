/*
 * Tracks whether a pointer is pressed on this object: true from pointer down until pointer up.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.beltelor.LORVARELLib.Components {
  public class UIDownUp : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    public bool isDown { get; private set; }

    public void OnPointerDown(PointerEventData e) { isDown = true; }
    public void OnPointerUp(PointerEventData e) { isDown = false; }
  }
}
