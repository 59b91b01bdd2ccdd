// Stand-in for Unity: Component, the base of everything attached to a GameObject.
using System;

namespace UnityEngine {
  public class Component : Object {
    [field: NonSerialized] public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }

    /// <summary>
    /// Any tag string is compared here; Unity logs an error for an undefined tag.
    /// </summary>
    public bool CompareTag(string tag) => gameObject.tag == tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

    internal override void destroy() {
      base.destroy();
      gameObject.components.Remove(this);
    }
  }
}
