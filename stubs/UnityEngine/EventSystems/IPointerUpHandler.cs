// Stand-in for Unity: UnityEngine.EventSystems.IPointerUpHandler (UnityStandIn.Host.pointerUp).
namespace UnityEngine.EventSystems {
  public interface IPointerUpHandler {
    void OnPointerUp(PointerEventData eventData);
  }
}
