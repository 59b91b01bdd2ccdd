/*
 * Drives the play-screen controls and trick messages for the advanced car. init wires the car's
 * flip, wheelie and perfect-run streams to on-screen texts, and picks tilt or key controls from
 * the stored accelerometer setting. After that, fixedUpdateControls merges touch buttons, keyboard
 * keys and optional device tilt into one CarInput each physics step. setTilt eases the tilt
 * indicator toward the car's current tilt. The accelerometer setting is read only in init, so a
 * later change takes effect only when init runs again.
 */
using com.beltelor.LORVARELLib.Components;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Functional;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens
{
    public class AdvancedCarUI : CustomPlayUI
    {
        public override bool keepDefaultButton { get { return false; } }

        public GameObject tiltControlsParent;
        public GameObject keyControlsParent;

        public GameObject tiltBar;
        public RectTransform tiltIndicator;
        public float tiltIndicatorMaxOffset;

        public Text text;
        public GameObject backFlipText;
        public GameObject frontFlipText;
        public GameObject wheelieText;

        public DG.Tweening.DOTweenAnimation backFlipAnim;
        public DG.Tweening.DOTweenAnimation frontFlipAnim;
        public DG.Tweening.DOTweenAnimation wheelieAnim;

        public GameObject perfectRun;

        public UIDownUp leftButton;
        public UIDownUp rightButton;

        public UIDownUp leftButton2;
        public UIDownUp rightButton2;

        public UIDownUp leftTilt;
        public UIDownUp rightTilt;

        /// <summary>
        /// Copied from the setting in init, and decides whether device tilt feeds
        /// fixedUpdateControls.
        /// </summary>
        private bool useAccelerometer;

        public void init(AdvancedCar car)
        {
            // Both sequences are built once and then replayed, so a repeated flip restarts its
            // message instead of stacking new tweens.
            var backTween = textTween(backFlipText, backFlipAnim);
            var frontTween = textTween(frontFlipText, frontFlipAnim);
            car.flipPerformed.subscribe(t =>
            {
                var back = t._1;
                // When the first element of the flip tuple is true, the back-flip message plays;
                // otherwise the front-flip one plays.
                if (back)
                {
                    backTween.Restart(includeDelay: true);
                }
                else
                {
                    frontTween.Restart(includeDelay: true);
                }
            });

            car.wheelieState.subscribe(state =>
            {
                // Any wheelie state other than BACK or FRONT hides the text.
                if (state == AdvancedCar.WheelieState.BACK || state == AdvancedCar.WheelieState.FRONT)
                {
                    wheelieText.SetActive(true);
                    wheelieAnim.DORestart();
                }
                else
                {
                    wheelieText.SetActive(false);
                }
            });

            car.perfectRun.subscribe(val =>
            {
                perfectRun.SetActive(val);
            });

            setAccelerometer(Settings.accelerometerControls.value);
        }

        void setAccelerometer(bool val)
        {
            useAccelerometer = val;
            tiltControlsParent.SetActive(val);
            keyControlsParent.SetActive(!val);
        }

        public override PlayScreen.CarInput fixedUpdateControls()
        {
            var goForward = false;
            var goBack = false;

            float accelerometerAcceleration = 0;

            if (useAccelerometer)
            {
                // Device tilt is negated and doubled, so an acceleration.x of 0.25 gives -0.5.
                accelerometerAcceleration = -Input.acceleration.x * 2;
            }

            // Each direction is true if any of its touch buttons or keys is held.
            goForward = goForwardTouching();
            goForward |= Input.GetKey(KeyCode.UpArrow);
            goForward |= Input.GetKey(KeyCode.Space);

            goBack = goBackTouching();
            goBack |= Input.GetKey(KeyCode.DownArrow);

            // The tilt buttons shift the value by one unit on top of device tilt. With -0.5 from
            // the device and right held, the result is -1.5. Holding both left and right cancels
            // out.
            if (tiltRightTouching())
            {
                accelerometerAcceleration--;
            }

            if (tiltLeftTouching())
            {
                accelerometerAcceleration++;
            }
            return new PlayScreen.CarInput(goForward, goBack, accelerometerAcceleration);
        }

        bool tiltLeftTouching()
        {
            return Input.GetKey(KeyCode.LeftArrow) || leftTilt.isDown;
        }

        bool tiltRightTouching()
        {
            return Input.GetKey(KeyCode.RightArrow) || rightTilt.isDown;
        }

        bool goForwardTouching()
        {
            return rightButton.isDown || rightButton2.isDown;
        }

        bool goBackTouching()
        {
            return leftButton.isDown || leftButton2.isDown;
        }

        /// <summary>
        /// Returns a paused sequence that shows the text, plays the given animation, waits two
        /// seconds and hides the text again. Auto-kill is off, so the sequence survives completion
        /// and Restart can replay it.
        /// </summary>
        DG.Tweening.Sequence textTween(GameObject flipText, DG.Tweening.DOTweenAnimation flipAnim)
        {
            // Turning the text on and then off leaves it hidden until the sequence shows it.
            flipText.SetActive(true);
            flipText.SetActive(false);

            return DG.Tweening.DOTween.Sequence()
                .SetAutoKill(false).Pause()
                .AppendCallback(() => flipText.SetActive(true))
                .Append(flipAnim.tween)
                .AppendInterval(2)
                .AppendCallback(() => flipText.SetActive(false));
        }

        public void setTilt(float tilt)
        {
            var anchoredPosition = tiltIndicator.anchoredPosition;
            // Each call moves the indicator by a fraction Time.deltaTime * 7 of the remaining
            // distance toward -tilt times the max offset. At 60 frames per second that is about 12
            // percent per frame, so the indicator eases rather than jumps.
            anchoredPosition.x = Mathf.Lerp(anchoredPosition.x, -tilt * tiltIndicatorMaxOffset, Time.deltaTime * 7f);
            tiltIndicator.anchoredPosition = anchoredPosition;
        }
    }
}
