// Stand-in for Unity: UnityEngine.SceneManagement.Scene.
using System.Linq;

namespace UnityEngine.SceneManagement {
  public struct Scene {
    public string name { get; }

    internal Scene(string name) { this.name = name; }

    /// <summary>The scene's top objects (not those kept across loads, not prefabs), active or not.</summary>
    public GameObject[] GetRootGameObjects() =>
      GameObject.all.Where(g => g.transform.parent is null && !g.asset && !g.keep).ToArray();
  }
}
