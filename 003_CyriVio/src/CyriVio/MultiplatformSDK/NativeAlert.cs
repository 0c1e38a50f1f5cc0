/*
 * Forwards native alert requests to the platform implementation chosen once in the static
 * constructor, logging each request first; the single-button overload wraps its title in a
 * one-element array.
 */
using System;

namespace CyriVio.MultiplatformSDK
{
    public static class NativeAlert
    {

        internal interface IPlatformNativeAlert
        {
            bool ShowAlert(string title, string message, string[] buttonTitles, Action<int> buttonPressedAction);

            bool CanShowAlert();
        }

        private static IPlatformNativeAlert m_platformNativeAlert;

        /// <summary>
        /// Runs before any member is first used, so every call goes to
        /// AndroidSDKCommunicator.Instance whatever the running platform.
        /// </summary>
        static NativeAlert()
        {
            m_platformNativeAlert = AndroidSDKCommunicator.Instance;
        }

        public static bool ShowAlert(string title, string message, string[] buttonTitles, Action<int> buttonPressedAction)
        {
            DalviVanLog.Log("Call to display native alert. Title: {0}. Message: {1}", title, message);

            // The bool result comes straight from the platform layer.
            return m_platformNativeAlert.ShowAlert(title, message, buttonTitles, buttonPressedAction);
        }

        public static bool ShowAlert(string title, string message, string buttonTitle, Action<int> buttonPressedAction)
        {
            return ShowAlert(title, message, new [] { buttonTitle }, buttonPressedAction);
        }

        public static bool CanShowAlert()
        {
            return m_platformNativeAlert.CanShowAlert();
        }
    }
}
