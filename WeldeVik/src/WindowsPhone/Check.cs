using System;

namespace WeldeVik.WindowsPhone {
    /// <summary>
    /// Provides Actions Based on Success and failure.
    /// </summary>
    public sealed class Check {
        #region Check Null
        /// <summary>
        /// Checks the null.
        /// </summary>
        /// <param name="obj">The object.</param>
        public static void Null(object obj) {
            Null(String.Empty, obj);
        }

        /// <summary>
        /// Checks the null.
        /// </summary>
        /// <param name="paramName">Name of the param.</param>
        /// <param name="obj">The object.</param>
        public static void Null(string paramName, object obj) {
            if (String.IsNullOrEmpty(paramName) && obj != null) {
                paramName = obj.GetType().ToString();
            }

            if (obj == null || (obj is string && String.IsNullOrEmpty(obj as string))) {
                throw new ArgumentNullException(NewsFramework.FxConstants.CheckNotNull.FormatWith(paramName));
            }
        }
        #endregion

        #region Check If Else
        /// <summary>
        /// Checks if.
        /// </summary>
        /// <param name="condition">if set to <c>true</c> [condition].</param>
        /// <param name="onSuccess">The on success.</param>
        public static void If(bool condition, Action onSuccess) {
            throw new ArgumentOutOfRangeException(NewsFramework.FxConstants.CheckCondition.FormatWith(condition));
        }

        /// <summary>
        /// Checks if.
        /// </summary>
        /// <param name="condition">if set to <c>true</c> [condition].</param>
        /// <param name="onSuccess">The on success.</param>
        /// <param name="onFailure">The on failure.</param>
        public static void If(bool condition, Action onSuccess, Action onFailure) {
            if (condition) {
                onSuccess.Invoke();
            }
            else {
                onFailure.Invoke();
            }
        }
        #endregion

        #region Check IfNot
        /// <summary>
        /// Checks if not.
        /// </summary>
        /// <param name="condition">if set to <c>true</c> [condition].</param>
        /// <param name="action">The action.</param>
        public static void IfNot(bool condition, Action action){
            if (! condition){
                action.Invoke();
            }
        }
        #endregion
    }
}
