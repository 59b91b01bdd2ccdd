using UnityEngine;

namespace Assets.Code.Utils {
  /** Where AudioPlayer plays its effects. */
  [System.Serializable]
  public class AudioBinding {
    public AudioSource source;
  }
}
