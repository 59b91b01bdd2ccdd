using UnityEngine;

namespace Assets.Code.Models {
  /// <summary>
  /// What a game is made of: its worlds, menu music and back button.
  /// </summary>
  public class DataForGameType : ScriptableObject {
    public WorldBinding[] worlds;
    public Sprite customBackButton;
    public AudioClip backgroundAudio;
    public float backgrounAudioVolume = 1;
  }
}
