// Stand-in for Unity: Behaviour, a component that is enabled while its GameObject is active (nothing disables it here).
namespace UnityEngine {
  public class Behaviour : Component {
    public bool isActiveAndEnabled => !destroyed && gameObject.activeInHierarchy;
  }
}
