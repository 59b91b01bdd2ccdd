// Stand-in for Unity: GameObject, a node of the scene tree holding components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public sealed class GameObject : Object {
    internal static readonly List<GameObject> all = new List<GameObject>();
    internal readonly List<Component> components = new List<Component>();
    /// <summary>asset: a prefab or resource, outside the scene; keep: survives scene loads.</summary>
    internal bool asset, keep;
    /// <summary>
    /// Any int is kept here; Unity rejects layers outside 0 to 31.
    /// </summary>
    public int layer { get; set; }
    /// <summary>
    /// Any string is accepted here; Unity throws when given a tag not defined in the project.
    /// </summary>
    public string tag { get; set; } = "Untagged";
    public bool activeSelf { get; private set; } = true;

    public GameObject() : this("New Game Object") { }

    public GameObject(string name) {
      this.name = name;
      all.Add(this);
      components.Add(new Transform { gameObject = this });
    }

    internal GameObject(GameObject of) {
      name = of.name;
      layer = of.layer;
      tag = of.tag;
      activeSelf = of.activeSelf;
      all.Add(this);
    }

    public Transform transform => (Transform)components[0];
    public GameObject gameObject => this;
    internal GameObject root => transform.root.gameObject;
    internal bool activeTree => activeSelf && !destroyed && (transform.parent is null || transform.parent.gameObject.activeTree);
    public bool activeInHierarchy => activeTree && !root.asset;

    public void SetActive(bool value) {
      var was = activeInHierarchy;
      activeSelf = value;
      if (was != activeInHierarchy) activated(value);
    }

    internal void activated(bool on) {
      foreach (var c in components.ToArray()) (c as MonoBehaviour)?.activated(on);
      foreach (var t in transform.children.ToArray()) if (t.gameObject.activeSelf) t.gameObject.activated(on);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type type) {
      var c = (Component)Activator.CreateInstance(type, true);
      c.gameObject = this;
      if (c is Transform t) {
        t.replace(transform);
        components[0] = t;
        return t;
      }
      components.Add(c);
      if (activeInHierarchy) (c as MonoBehaviour)?.activated(true);
      return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
      tree().Where(g => includeInactive || g.activeTree).SelectMany(g => g.components).OfType<T>().ToArray();

    internal IEnumerable<GameObject> tree() => transform.children.SelectMany(c => c.gameObject.tree()).Prepend(this);

    /// <summary>An active object by name, or by a path of names ("Level/Start Position").</summary>
    public static GameObject Find(string path) {
      var names = path.Split('/');
      return all.FirstOrDefault(g => g.activeInHierarchy && named(g.transform, names, names.Length - 1));
    }

    static bool named(Transform t, string[] names, int i) =>
      t.name == names[i] && (i == 0 || !(t.parent is null) && named(t.parent, names, i - 1));

    internal override void destroy() {
      if (destroyed) return;
      if (activeInHierarchy) activated(false);
      foreach (var g in tree().ToList()) {
        foreach (var c in g.components.ToArray()) {
          if (c is MonoBehaviour b && b.awoken) b.send("OnDestroy");
          c.destroyed = true;
        }
        g.destroyed = true;
        all.Remove(g);
      }
      transform.attach(null);
    }
  }
}
