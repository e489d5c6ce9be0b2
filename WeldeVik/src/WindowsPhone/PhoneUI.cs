/*
 * Treats the theme as dark only when the PhoneBackgroundColor resource prints exactly as
 * "#FF000000", opaque black; any other color counts as light.
 */
using System.Windows;

namespace WeldeVik.WindowsPhone
{
    enum PhoneBackground { Dark, Light }

    sealed class PhoneUI
    {
        public static PhoneBackground CurrentPhoneBackground
        {
            get
            {
                return Application.Current.Resources["PhoneBackgroundColor"].ToString() == "#FF000000" ? PhoneBackground.Dark : PhoneBackground.Light;
            }
        }
    }

    sealed class StopWatch
    {
        public StopWatch()
        {
        }
    }
}
