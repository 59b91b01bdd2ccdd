/*
 * Base for sound assets. internalPlay adds a new AudioSource to the given object, or to a new
 * object named Audio, routes it to the mixer group and plays it.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Assets.Code.Sounds
{
    public abstract class SoundInfoBase : ScriptableObject
    {
        public AudioMixerGroup group;

        protected AudioSource internalPlay(AudioClip clip, GameObject go = null, float pitch = 1, float volume = 1, bool loop = false, float delay = 0)
        {
            if (go == null)
            {
                go = new GameObject("Audio");
            }
            var audio = go.AddComponent<AudioSource>();
            audio.clip = clip;
            audio.outputAudioMixerGroup = group;
            audio.volume = volume;
            audio.pitch = pitch;
            audio.loop = loop;
            // With sounds off, the source is still set up and returned, but left silent.
            if (Settings.soundsEnabled.value)
            {
                if (delay > 0)
                {
                    // PlayScheduled uses the audio DSP clock, so the start time is exact rather
                    // than tied to frames.
                    audio.PlayScheduled(AudioSettings.dspTime + delay);
                }
                else
                {
                    audio.Play();
                }
            }
            return audio;
        }
    }
}
