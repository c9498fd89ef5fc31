/*
 * Vibrates the device for game events, only while vibration is enabled.
 */
using UnityEngine;

namespace HyperCasual.Vibration
{
    public class VibrationManager : SettingsObject<VibrationManager>
    {
        public enum VibrationType
        {
            ImpactLight,
            ImpactMedium,
            ImpactHeavy,
            NotificationFailure
        }

        [SerializeField]
        private bool isEnabled = true;

        public void SetEnable(bool enable)
        {
            isEnabled = enable;
        }

        /// <summary>
        /// The device offers one vibration, so every type uses it.
        /// </summary>
        public void Vibrate(VibrationType type)
        {
            if (isEnabled)
            {
                Handheld.Vibrate();
            }
        }
    }
}
