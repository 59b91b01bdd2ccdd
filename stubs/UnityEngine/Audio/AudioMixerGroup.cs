// Stand-in for Unity: UnityEngine.Audio.AudioMixerGroup.
namespace UnityEngine.Audio {
  public class AudioMixerGroup : Object { }
}
