using UnityEngine;

namespace Assets.Code.Sounds {
  /// <summary>
  /// A car's own engine sounds, used instead of the shared drive loop: idle, or driving.
  /// </summary>
  public class CarAudio : MonoBehaviour {
    public ContinuousSoundInfo idle, drive;

    ContinuousSoundHelper playing;
    bool playingDrive;

    public void fixedUpdate(bool driving) {
      if (playing && playingDrive == driving) return;
      if (playing) playing.stop();
      playingDrive = driving;
      playing = new GameObject("Car Sound").AddComponent<ContinuousSoundHelper>();
      playing.init(gameObject, driving ? drive : idle, 1);
    }
  }
}
