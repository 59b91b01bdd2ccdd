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
    [NonSerialized] float end = -1;

    /// <summary>Until the clip's length has passed (at this pitch, in real time), or until Stop if it loops.</summary>
    public bool isPlaying => loop ? end >= 0 : Time.realtimeSinceStartup < end;

    public void Play() {
      end = Time.realtimeSinceStartup + (clip ? clip.length / Math.Abs(pitch) : 0);
      Host.played.Add(clip);
    }

    public void PlayOneShot(AudioClip clip, float volumeScale) => Host.played.Add(clip);
    public void PlayScheduled(double time) => Play();
    public void Stop() => end = -1;
  }
}
