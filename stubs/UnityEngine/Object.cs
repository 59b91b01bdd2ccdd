// Stand-in for Unity: UnityEngine.Object, the base of engine objects (destroyed == null, Instantiate, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityStandIn;

namespace UnityEngine {
  public class Object {
    static int lastId;
    [NonSerialized] readonly int id = ++lastId;
    [NonSerialized] internal bool destroyed;
    public virtual string name { get; set; }

    public int GetInstanceID() => id;

    public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
    public static bool operator ==(Object a, Object b) => a is null ? !b : b is null ? !a : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object o) => this == o as Object;
    public override int GetHashCode() => id;
    public override string ToString() => $"{name} ({GetType().FullName})";

    internal virtual void destroy() => destroyed = true;

    /// <summary>A delay of 0 destroys at once (Unity waits for the end of the frame); a later one at the start of the frame it falls in.</summary>
    public static void Destroy(Object o, float t = 0) {
      if (t > 0) Host.doomed.Add((o, Time.time + t));
      else o.destroy();
    }

    public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).root.keep = true;

    public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();

    public static T[] FindObjectsOfType<T>() =>
      GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

    /// <summary>
    /// Like Unity: the clone gets new instances (constructors and field initialisers run) and copies of the fields
    /// Unity serialises (public or [SerializeField], not [NonSerialized], of a serialisable type); references into
    /// the cloned tree point at the clones.
    /// </summary>
    public static T Instantiate<T>(T original) where T : Object {
      var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
      var go = (original as Component)?.gameObject ?? original as GameObject;
      if (go is null) {
        var o = (Object)Activator.CreateInstance(original.GetType(), true);
        copy(original, o, map);
        o.name = original.name + "(Clone)";
        return (T)o;
      }
      var clone = shell(go, null, map);
      foreach (var p in map) copy(p.Key, p.Value, map);
      clone.name = go.name + "(Clone)";
      if (clone.activeInHierarchy) clone.activated(true);
      return (T)map[original];
    }

    static GameObject shell(GameObject go, Transform parent, Dictionary<object, object> map) {
      var g = new GameObject(go);
      map[go] = g;
      foreach (var c in go.components) {
        var n = (Component)Activator.CreateInstance(c.GetType(), true);
        n.gameObject = g;
        g.components.Add(n);
        map[c] = n;
      }
      g.transform.attach(parent);
      foreach (var t in go.transform.children) shell(t.gameObject, g.transform, map);
      return g;
    }

    static void copy(object from, object to, Dictionary<object, object> map) {
      if (from is GameObject) return;
      for (var t = from.GetType(); t != typeof(object); t = t.BaseType)
        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          if (!f.IsDefined(typeof(NonSerializedAttribute)) && (engine(t) ||
              !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && serializable(f.FieldType)))
            f.SetValue(to, remap(f.GetValue(from), map));
    }

    static bool serializable(Type t) =>
      t.IsArray ? serializable(t.GetElementType()) :
      t.IsGenericType ? t.GetGenericTypeDefinition() == typeof(List<>) && serializable(t.GetGenericArguments()[0]) :
      typeof(Object).IsAssignableFrom(t) || engine(t) || t.IsEnum ||
      t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);

    static bool engine(Type t) => t.Namespace?.StartsWith("UnityEngine") == true;

    static object remap(object v, Dictionary<object, object> map) {
      if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
      if (v is Array a) {
        a = (Array)a.Clone();
        for (var i = 0; i < a.Length; i++) a.SetValue(remap(a.GetValue(i), map), i);
        return a;
      }
      if (v is IList l && v.GetType().IsGenericType) {
        var n = (IList)Activator.CreateInstance(v.GetType());
        foreach (var e in l) n.Add(remap(e, map));
        return n;
      }
      // Plain [Serializable] class instances stay shared with the original; Unity's Instantiate
      // gives the clone its own copies of them.
      return v;
    }
  }
}
