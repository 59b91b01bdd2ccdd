// Stand-in for Unity: ScriptableObject, a data object outside the scene.
namespace UnityEngine {
  public class ScriptableObject : Object { }
}
