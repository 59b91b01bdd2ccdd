// Stand-in for Unity: SerializeField, marks a non-public field that Instantiate copies.
namespace UnityEngine {
  [System.AttributeUsage(System.AttributeTargets.Field)]
  public sealed class SerializeField : System.Attribute { }
}
