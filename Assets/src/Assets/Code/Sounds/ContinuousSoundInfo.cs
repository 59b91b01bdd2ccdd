/*
 * Sound asset for looping sounds with an optional one-shot intro. Its volume falls off with
 * distance from the main camera, following an editable curve.
 */
using Assets.Code.Utils;
using UnityEngine;
using UnityEngine.Audio;
using AdvancedInspector;

namespace Assets.Code.Sounds
{
    [AdvancedInspector(true)]
    [CreateAssetMenu]
    public class ContinuousSoundInfo : SoundInfoBase
    {
        public float maxDistance = 50;

        public AudioClip optionalPreloop;
        public AudioClip loop;

        public AnimationCurve curve;

        public AudioSource play(GameObject go, float volume)
        {
            var delay = 0.0f;
            // The loop is scheduled to start once the intro's length has passed, so it follows the
            // intro without a gap; both sources sit on the same object.
            if (optionalPreloop)
            {
                delay = optionalPreloop.length;
                internalPlay(optionalPreloop, go, 1, volume);
            }
            return internalPlay(loop, go, 1, volume, true, delay);
        }

        public float calculateVolume(Vector3 position)
        {
            return calculateVolume(position, curve, maxDistance);
        }

        public static float calculateVolume(Vector3 position, AnimationCurve curve, float maxDistance)
        {
            var cameraPos = CameraFinder.mainCameraPos;
            // The Vector2 cast drops z, so only the on-screen distance counts. At distance 25 with
            // maxDistance 50, the curve is read at 0.5.
            var distance = ((Vector2)(cameraPos - position)).magnitude;

            var v = curve.Evaluate(distance / maxDistance);
            
            // Limit min volume for AudioSource not to print error
            if (v < 0.02)
                v = 0;

            return v;
        }
    }
}
