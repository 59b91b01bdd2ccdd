// Stand-in for Unity: UnityEngine.UI.Text, a label.
namespace UnityEngine.UI {
  public class Text : Graphic {
    public string text { get; set; } = "";
  }
}
