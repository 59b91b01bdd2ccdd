/*
 * Sound asset that picks a clip and randomizes pitch and volume within set ranges, plays it
 * through the base class, then schedules the source's game object for destruction once the clip
 * ends.
 */
using AdvancedInspector;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;

namespace Assets.Code.Sounds {
  [CreateAssetMenu]
  [AdvancedInspector(true)]
  public class SoundInfo : SoundInfoBase {
    [Expandable(true, true)]
    public AudioClip[] clips;

    [RangeValue(-3f, 3f)]
    public RangeFloat pitchRange = new RangeFloat(1f, 1f);

    [RangeValue(0f, 1f)]
    public RangeFloat volumeRange = new RangeFloat(1f, 1f);

    [Inspect("useCustom")]
    public int maxSimultaneousSounds = 4;

    [Inspect("useCustom")]
    public float delayBetweenSounds = 0.2f;

    public bool customDelay;
    bool useCustom { get { return customDelay; } }

    public AudioSource play(float volume = 1) {
      var source = internalPlay(
        clips.random().get, 
        pitch: Random.Range(pitchRange.min, pitchRange.max), 
        volume: Random.Range(volumeRange.min, volumeRange.max) * volume
      );
      // Abs keeps a negative pitch from giving a negative time; a 2-second clip at pitch -0.5
      // plays for 4 seconds.
      var timeToDestroy = source.clip.length / Mathf.Abs(source.pitch);
      // The clip plays for its length over the pitch; the extra 0.1 seconds leaves a margin past
      // that before the audio object is removed.
      Destroy(source.gameObject, timeToDestroy + 0.1f);
      return source;
    }

    [Inspect("isPlaying")]
    public void playFromUnityEvent() { play(); }

    bool isPlaying() { return Application.isPlaying; }
  }
}
