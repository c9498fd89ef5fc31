/*
 * Watches the device orientation each frame and raises OnChangeOrientation when it changes.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace HyperCasual
{
    /// <summary>
    /// Reads the device orientation on every frame and compares it with the last value it saw, so
    /// each change is reported once to OnChangeOrientation listeners. IsOrientationRotatable only
    /// checks whether the screen is set to auto-rotate.
    /// </summary>
    public class ApplicationStatusDetector : SingletonMonoBehaviour<ApplicationStatusDetector>
    {
        [Serializable]
        public class OrientationEvent : UnityEvent<DeviceOrientation> { }

        public OrientationEvent OnChangeOrientation = new OrientationEvent();

        private DeviceOrientation orientation;

        public static bool IsOrientationRotatable()
        {
            return Screen.orientation == ScreenOrientation.AutoRotation;
        }

        protected override void Awake()
        {
            base.Awake();
            // The starting orientation is read here, so the first Update raises no event for it.
            orientation = Input.deviceOrientation;
        }

        private void Update()
        {
            if (Input.deviceOrientation != orientation)
            {
                orientation = Input.deviceOrientation;
                OnChangeOrientation.Invoke(orientation);
            }
        }
    }
}
