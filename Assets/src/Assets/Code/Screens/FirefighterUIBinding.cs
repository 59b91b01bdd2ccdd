/*
 * Play UI for the firefighter world that keeps the default button and exposes the monkey and water
 * click forwarders. setMonkeyActive fires monkeyOn or monkeyOff only when the state changes. Since
 * the stored state starts as true, a first call with true fires nothing.
 */
using com.beltelor.LORVARELLib.Components;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Code.Screens
{
    /**
     * Firefighter world-specific actions.
     */
    public class FirefighterUIBinding : CustomPlayUI
    {
        public override bool keepDefaultButton { get { return true; } }
        
        public UIClickForwarder monkey;
        public UIClickForwarder water;

        public UnityEvent monkeyOn;
        public UnityEvent monkeyOff;

        private bool previousActive = true;

        public void setMonkeyActive(bool active)
        {
            if(active == previousActive) return;

            previousActive = active;
            if (active)
            {
                monkeyOn.Invoke();
            }
            else
            {
                monkeyOff.Invoke();
            }
        }
    }
}
