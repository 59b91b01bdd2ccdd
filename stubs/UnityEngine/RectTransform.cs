// Stand-in for Unity: RectTransform, the Transform of UI objects (anchoredPosition is the local x/y here).
namespace UnityEngine {
  public class RectTransform : Transform {
    public Vector2 anchoredPosition {
      get => localPosition;
      set => localPosition = new Vector3(value.x, value.y, localPosition.z);
    }
    public Vector2 sizeDelta { get; set; }
  }
}
