using System;
using System.Collections.Generic;

namespace RENNOTIA.Core
{
    /// <summary>
    /// Type-keyed service locator. A service registers itself under the interface its users ask
    /// for; a later registration of the same type replaces the earlier one.
    /// </summary>
    public static class Services
    {
        private static readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public static void Register<T>(T service)
        {
            _services[typeof(T)] = service;
        }

        public static T Locate<T>()
        {
            if (TryLocate(out T service))
            {
                return service;
            }

            throw new InvalidOperationException("No service registered for " + typeof(T).Name);
        }

        /// <summary>
        /// Like Locate, but gives false instead of throwing when nothing is registered.
        /// </summary>
        public static bool TryLocate<T>(out T service)
        {
            bool found = _services.TryGetValue(typeof(T), out object registered);
            service = found ? (T)registered : default(T);
            return found;
        }
    }
}
