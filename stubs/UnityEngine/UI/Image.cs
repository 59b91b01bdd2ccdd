// Stand-in for Unity: UnityEngine.UI.Image.
namespace UnityEngine.UI {
  public class Image : Graphic {
    public Sprite sprite { get; set; }
  }
}
