/*
 * Level info screen that lets the player switch between tilt and button controls. Clicking either
 * control icon flips the shared accelerometer setting, and a subscription to that setting shows
 * only the icon for the current mode.
 */
using com.beltelor.LORVARELLib.Extensions;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Functional;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens
{
    public class AdvancedLevelInfoScreen : Screen
    {
        public GameObject controlsTilt;
        public GameObject controlsButtons;

        public GameObject playButton;
        
        public override bool recordInHistory { get { return false; } }

        override protected void init() {
            controlsTilt.uiClick().subscribe(changeControls);
            controlsButtons.uiClick().subscribe(changeControls);

            Settings.accelerometerControls.subscribe(accel =>
            {
                controlsTilt.SetActive(accel);
                controlsButtons.SetActive(!accel);
            });
        }

        public AdvancedLevelInfoScreen refresh(int levelNumber)
        {
            WorldModel worldModel = selectedWorld.value;
            // Level numbers are one-based, so level 1 reads achievements entry 0.
            var achievements = worldModel.binding.achievements[levelNumber-1];

            return this;
        }

        private static void changeControls(Unit a)
        {
            Settings.accelerometerControls.value = !Settings.accelerometerControls.value;
        }
    }
}
