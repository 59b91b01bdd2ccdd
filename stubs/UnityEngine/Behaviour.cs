// Stand-in for Unity: Behaviour, a component that can be enabled or disabled.
namespace UnityEngine {
  public class Behaviour : Component {
    bool _enabled = true;

    public bool enabled {
      get => _enabled;
      set {
        if (_enabled == value) return;
        _enabled = value;
        if (this is MonoBehaviour b && b.awoken && gameObject.activeInHierarchy) b.send(value ? "OnEnable" : "OnDisable");
      }
    }

    public bool isActiveAndEnabled => _enabled && !destroyed && gameObject.activeInHierarchy;
  }
}
