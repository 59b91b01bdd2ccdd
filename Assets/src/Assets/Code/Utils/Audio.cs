using UnityEngine;

namespace Assets.Code.Utils {
  /** A short sound effect played through AudioPlayer. */
  [System.Serializable]
  public class Audio {
    public AudioClip clip;
    public float volume = 1;
  }
}
