// Stand-in for Unity: Transform, position/rotation/scale in the scene tree (rotation worked out about z only, as in 2D).
using System;
using System.Collections.Generic;

namespace UnityEngine {
  public class Transform : Component {
    [NonSerialized] Transform _parent;
    [NonSerialized] internal List<Transform> children = new List<Transform>();
    Vector3 euler;
    public Vector3 localPosition { get; set; }
    public Vector3 localScale { get; set; } = Vector3.one;

    /// <summary>
    /// Read-only here; Unity's parent setter reparents like SetParent(p, true).
    /// </summary>
    public Transform parent => _parent;
    internal Transform root => _parent is null ? this : _parent.root;

    float angle => (_parent is null ? 0 : _parent.angle) + euler.z;
    Vector3 lossyScale => _parent is null ? localScale : mul(_parent.lossyScale, localScale);

    public Vector3 position {
      get => _parent is null ? localPosition : _parent.point(localPosition);
      set => localPosition = _parent is null ? value : _parent.inverse(value);
    }

    public Vector3 eulerAngles {
      get {
        var e = _parent is null ? euler : _parent.eulerAngles + euler;
        return new Vector3(wrap(e.x), wrap(e.y), wrap(e.z));
      }
      set => euler = _parent is null ? value : value - _parent.eulerAngles;
    }

    public Vector3 TransformDirection(Vector3 d) => rotate(d, angle);

    public void SetParent(Transform p, bool worldPositionStays = true) {
      var was = gameObject.activeInHierarchy;
      Vector3 pos = position, e = eulerAngles, s = lossyScale;
      attach(p);
      if (worldPositionStays) {
        position = pos;
        eulerAngles = e;
        localScale = new Vector3(s.x / p.lossyScale.x, s.y / p.lossyScale.y, s.z / p.lossyScale.z);
      }
      if (was != gameObject.activeInHierarchy) gameObject.activated(!was);
    }

    internal void attach(Transform p) {
      _parent?.children.Remove(this);
      _parent = p;
      p?.children.Add(this);
    }

    /// <summary>Takes the place of the GameObject's first Transform (AddComponent of a RectTransform).</summary>
    internal void replace(Transform old) {
      localPosition = old.localPosition;
      localScale = old.localScale;
      euler = old.euler;
      children = old.children;
      children.ForEach(c => c._parent = this);
      _parent = old._parent;
      if (!(_parent is null)) _parent.children[_parent.children.IndexOf(old)] = this;
    }

    Vector3 point(Vector3 p) => position + rotate(mul(lossyScale, p), angle);

    Vector3 inverse(Vector3 p) {
      var s = lossyScale;
      var r = rotate(p - position, -angle);
      return new Vector3(r.x / s.x, r.y / s.y, r.z / s.z);
    }

    static Vector3 mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    static float wrap(float a) => (a % 360 + 360) % 360;

    static Vector3 rotate(Vector3 v, float degrees) {
      float c = (float)Math.Cos(degrees * Mathf.Deg2Rad), s = (float)Math.Sin(degrees * Mathf.Deg2Rad);
      return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
    }
  }
}
