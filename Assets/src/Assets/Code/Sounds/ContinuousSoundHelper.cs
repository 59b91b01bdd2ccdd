using UnityEngine;

namespace Assets.Code.Sounds {
  /// <summary>
  /// Plays a continuous sound on its own object, following the source; the volume falls with the
  /// distance to the camera.
  /// </summary>
  public class ContinuousSoundHelper : MonoBehaviour {
    public float volumeMultiplier;

    GameObject source;
    ContinuousSoundInfo info;

    public void init(GameObject source, ContinuousSoundInfo info, float volume) {
      this.source = source;
      this.info = info;
      volumeMultiplier = volume;
      info.play(gameObject, volume);
      follow();
    }

    void Update() {
      if (source) follow();
      else stop();
    }

    void follow() {
      transform.position = source.transform.position;
      var volume = info.calculateVolume(transform.position) * volumeMultiplier;
      foreach (var audio in gameObject.GetComponents<AudioSource>()) audio.volume = volume;
    }

    public void stop() {
      Destroy(gameObject);
    }
  }
}
