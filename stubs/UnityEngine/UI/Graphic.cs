// Stand-in for Unity: UnityEngine.UI.Graphic, the base of UI elements that are drawn (nothing is drawn here).
namespace UnityEngine.UI {
  public class Graphic : MonoBehaviour {
    public Color color { get; set; } = new Color(1, 1, 1);
  }
}
