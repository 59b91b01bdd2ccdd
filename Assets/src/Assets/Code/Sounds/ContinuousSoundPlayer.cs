/*
 * Component that starts and stops a looping sound from a ContinuousSoundInfo. Playing spawns a
 * separate helper object and gives it this object as the sound's source. At most one helper is
 * kept, and stop passes the stop to that helper and drops the reference.
 */
using UnityEngine;

namespace Assets.Code.Sounds
{
    class ContinuousSoundPlayer : MonoBehaviour
    {
        public ContinuousSoundInfo soundInfo;
        public bool playOnEnable;

        ContinuousSoundHelper playingAudio;

        public void init(ContinuousSoundInfo soundInfo, bool playOnEnable = false)
        {
            this.soundInfo = soundInfo;
            this.playOnEnable = playOnEnable;
        }

        public void play()
        {
            playWithVolume(1);
        }

        public void playWithVolume(float volume)
        {
            // Unity's object truth test is false for a destroyed helper, so a new helper is made
            // once the old one is gone.
            if (playingAudio) return;

            playingAudio = new GameObject("Continuous Sound").AddComponent<ContinuousSoundHelper>();
            playingAudio.init(gameObject, soundInfo, volume);
        }

        public void stop()
        {
            if (playingAudio)
            {
                playingAudio.stop();
                playingAudio = null;
            }
        }

        public void OnEnable()
        {
            if (playOnEnable)
            {
                play();
            }
        }

        public void setVolume(float volume)
        {
            if(playingAudio)
            {
                // Ignored when nothing is playing, and the multiplier is not kept for the next
                // play.
                playingAudio.volumeMultiplier = volume;
            }
        }

    }
}
