// Stand-in for Unity: AudioSource; nothing is heard, it records what it plays (UnityStandIn.Host.played).
using System;
using UnityEngine.Audio;
using UnityStandIn;

namespace UnityEngine {
  public class AudioSource : Behaviour {
    public AudioClip clip { get; set; }
    public float volume { get; set; } = 1;
    public float pitch { get; set; } = 1;
    public bool loop { get; set; }
    public AudioMixerGroup outputAudioMixerGroup { get; set; }
    /// <summary>
    /// Only Stop clears this here; Unity also clears it when a non-looping clip ends.
    /// </summary>
    [field: NonSerialized] public bool isPlaying { get; private set; }

    public void Play() {
      isPlaying = true;
      Host.played.Add(clip);
    }

    public void PlayOneShot(AudioClip clip, float volumeScale) => Host.played.Add(clip);
    public void PlayScheduled(double time) => Play();
    public void Stop() => isPlaying = false;
  }
}
