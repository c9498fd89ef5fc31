/*
 * Chooses one screen-metrics bridge per process and supplies fixed fallback metrics through
 * overridable methods. AdUtility forwards every call to Instance, so the subclass picked here
 * decides every answer it gives.
 */
using System;
using UnityEngine;

namespace AudienceNetwork.Utility
{
    internal class AdUtilityBridge : IAdUtilityBridge
    {
        /// <summary>
        /// Built once by the type initializer, before the first member access, and never reassigned
        /// afterwards.
        /// </summary>
        static public readonly IAdUtilityBridge Instance = CreateInstance();
        /// <summary>
        /// Internal, so only this assembly can create bridge objects.
        /// </summary>
        internal AdUtilityBridge()
        {
            // block extern initialization
        }

        private static IAdUtilityBridge CreateInstance()
        {
            // Android gets the Android subclass; every other platform keeps the fixed values below.
            if (Application.platform == RuntimePlatform.Android)
            {
                return new AdUtilityBridgeAndroid();
            }
            return new AdUtilityBridge();
        }

        /// <summary>
        /// Returns device's width in screen coordinate.
        /// </summary>
        /// <returns>Returns device's width in screen coordinate.</returns>
        virtual public double DeviceWidth()
        {
            return 2208;
        }

        /// <summary>
        /// Returns device's height in screen coordinate.
        /// </summary>
        /// <returns>Returns device's height in screen coordinate.</returns>
        virtual public double DeviceHeight()
        {
            return 1242;
        }

        /// <summary>
        /// Returns device's width in view coordinate.
        /// </summary>
        /// <returns>Returns device's width in view coordinate.</returns>
        virtual public double Width()
        {
            return 1104;
        }

        /// <summary>
        /// Returns device's height in view coordinate.
        /// </summary>
        /// <returns>Returns device's height in view coordinate.</returns>
        virtual public double Height()
        {
            return 621;
        }

        /// <summary>
        /// Helper to convert screen coordinate values into view coordinate values.
        /// </summary>
        /// <param name="deviceSize">Screen coordinate's value.</param>
        /// <returns>Returns view coordinate's value.</returns>
        virtual public double Convert(double deviceSize)
        {
            // Returns 2 for any input. That is the same factor linking DeviceWidth to Width (2208
            // / 2 = 1104) and DeviceHeight to Height (1242 / 2 = 621).
            return 2;
        }

        /// <summary>
        /// Prepares components. This method needs to be called 
        /// before other AdUtility's methods.
        /// </summary>
        virtual public void Prepare()
        {
        }
    }
}
