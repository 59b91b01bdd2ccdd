// Stand-in for Unity: ParticleSystem (nothing is drawn).
namespace UnityEngine {
  public class ParticleSystem : Component {
    public bool enableEmission { get; set; } = true;
    public void Play() { }
  }
}
