// Stand-in for Unity: Material.
namespace UnityEngine {
  public class Material : Object { }
}
