/*
 * Static guard helpers: Null throws ArgumentNullException for a null reference or an empty string,
 * and If and IfNot run caller-supplied actions depending on a boolean, so checks read as one-line
 * calls.
 */
namespace WeldeVik.NewsFramework
{
    using System;

    /// <summary>
    /// Helps in validating it as well as throwing exceptions where neccessary.
    /// </summary>
    public sealed class Check
    {
        #region Public Methods and Operators

        /// <summary>
        /// Checks the null.
        /// </summary>
        /// <param name="obj">The expression.</param>
        public static void Null(object obj)
        {
            // The empty name makes the two-argument overload fall back to the value's type name.
            Null(string.Empty, obj);
        }

        /// <summary>
        /// Checks the null.
        /// </summary>
        /// <param name="paramName">Name of the param.</param>
        /// <param name="obj">The expression.</param>
        public static void Null(string paramName, object obj)
        {
            // The name is only filled in from the type when obj is not null: Null(string.Empty)
            // sets it to System.String before throwing, while Null(null) keeps the empty name.
            if (string.IsNullOrEmpty(paramName) && obj != null)
                paramName = obj.GetType().ToString();

            // Whitespace-only strings pass, since only null and empty are tested; the name is
            // formatted into the CheckNotNull message.
            if (obj == null || (obj is string && string.IsNullOrEmpty(obj as string)))
                throw new ArgumentNullException(
                    FxConstants.CheckNotNull.FormatWith(paramName));
        }

        /// <summary>
        /// Executes the specified on success if condition is true.
        /// </summary>
        /// <param name="condition">if set to <c>true</c> [condition].</param>
        /// <param name="onSuccess">The <see cref="System.Action"/> that should be invoked on success.</param>
        public static void If(bool condition, Action onSuccess)
        {
            if (condition)
                onSuccess();
        }

        /// <summary>
        /// Executes the specified on success if condition is true, else fails.
        /// </summary>
        /// <param name="condition">if set to <c>true</c> [condition].</param>
        /// <param name="onSuccess">The on success.</param>
        /// <param name="onFailure">The on failure.</param>
        public static void If(bool condition, Action onSuccess, Action onFailure)
        {
            // Exactly one of the two actions runs, chosen by condition.
            if (condition)
                onSuccess();
            else
                onFailure();
        }
        
        /// <summary>
        /// Executes the action if condition fails.
        /// </summary>
        /// <param name="condition">if set to <c>true</c> [condition].</param>
        /// <param name="action">The action to execute on failure.</param>
        public static void IfNot(bool condition, Action action)
        {
            if (!condition)
                action();
        }

        #endregion
    }
}
