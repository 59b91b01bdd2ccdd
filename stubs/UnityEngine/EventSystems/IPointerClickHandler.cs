// Stand-in for Unity: UnityEngine.EventSystems.IPointerClickHandler; the host clicks (UnityStandIn.Host.click).
namespace UnityEngine.EventSystems {
  public interface IPointerClickHandler {
    void OnPointerClick(PointerEventData eventData);
  }
}
