using Microsoft.Phone.Controls;
using WeldeVik.WindowsPhone;

namespace WeldeVik.WindowsPhone {
    /// <summary>
    /// Navigation Logic.
    /// </summary>
    sealed class Navigation {
    }
}
