// Stand-in for Unity: UnityEngine.EventSystems.PointerEventData (a pointer event carries no data here).
namespace UnityEngine.EventSystems {
  public class PointerEventData { }
}
