// Stand-in for Unity: UnityEngine.EventSystems.IPointerDownHandler (UnityStandIn.Host.pointerDown).
namespace UnityEngine.EventSystems {
  public interface IPointerDownHandler {
    void OnPointerDown(PointerEventData eventData);
  }
}
