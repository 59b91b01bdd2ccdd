// Stand-in for Unity: UnityEngine.UI.InputField; the host types by setting text.
namespace UnityEngine.UI {
  public class InputField : MonoBehaviour {
    public string text { get; set; } = "";
    public Graphic placeholder { get; set; }
  }
}
