/*
 * Plays a SoundInfo from a scene object, scaled by the play screen's volume for this position when
 * one exists, optionally each time the object is enabled.
 */
using Assets.Code.Screens;
using UnityEngine;

namespace Assets.Code.Sounds {
  class SoundEffectPlayer : MonoBehaviour {
    public SoundInfo soundInfo;
    public bool playOnEnable;

    public void play() {
      if (PlayScreen.instance != null) {
        playWithVolume(PlayScreen.instance.soundEffectVolume(transform.position));
      } else {
        playWithVolume(1);
      }
    }

    public void playWithVolume(float volume) {
      soundInfo.play(volume);
    }

    public void OnEnable() {
      if (playOnEnable) play();
    }
  }
}
