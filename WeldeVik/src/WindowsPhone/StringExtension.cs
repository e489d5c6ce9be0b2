namespace WeldeVik.WindowsPhone {

    using System.Diagnostics;
    using System.Globalization;

    /// <summary>
    /// String Extension Methods.
    /// </summary>
    internal static class StringExtension {

        /// <summary>
        /// Formats the with.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="args">The args.</param>
        /// <returns></returns>
        [DebuggerStepThrough()]
        public static string FormatWith(this string instance, params object[] args) {
            return string.Format(CultureInfo.CurrentUICulture, instance, args);
        }
    }
}
