using System;
using System.Collections.Generic;

namespace WeldeVik.WindowsPhone {
    /// <summary>
    /// Dependency Injection/Inversion of Control Factory.
    /// </summary>
    static class IoC {
        static readonly IDictionary<Type, object> _Registrations = new Dictionary<Type, object>();

        /// <summary>
        /// Registers the specified target.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ctor">The constructor.</param>
        public static void Register<T>(Func<T> ctor) {
            _Registrations.Add(typeof(T), ctor);
        }

        /// <summary>
        /// Resolves the specified target.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T Resolve<T>() {
            var target = _Registrations[typeof (T)];

            return (target == null) ?
                /* then */ default(T) :
                /* else */ ((Func<T>)target)();
        }
    }
}
