/*
 * The bridge AdUtilityBridge picks on Android. It reports the screen's own size as the device size
 * and keeps the base class's view metrics.
 */
using UnityEngine;

namespace AudienceNetwork.Utility
{
    internal class AdUtilityBridgeAndroid : AdUtilityBridge
    {
        public override double DeviceWidth()
        {
            return Screen.width;
        }

        public override double DeviceHeight()
        {
            return Screen.height;
        }
    }
}
