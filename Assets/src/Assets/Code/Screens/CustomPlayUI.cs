/*
 * Base for world-specific play UI, which by default reports no forward, no back and zero tilt.
 */
using UnityEngine;

namespace Assets.Code.Screens
{
    public abstract class CustomPlayUI : MonoBehaviour
    {
        public abstract bool keepDefaultButton { get; }

        public virtual PlayScreen.CarInput fixedUpdateControls()
        {
            return new PlayScreen.CarInput(false, false, 0);
        }
    }
}
