// Stand-in for Unity: CreateAssetMenu (an editor menu entry; no effect here).
namespace UnityEngine {
  [System.AttributeUsage(System.AttributeTargets.Class)]
  public sealed class CreateAssetMenuAttribute : System.Attribute { }
}
