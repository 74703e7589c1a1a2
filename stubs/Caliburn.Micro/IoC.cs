// Stand-in for Caliburn.Micro 3's service locator IoC (namespace Caliburn.Micro), which no package
// serves in that version: the host sets GetInstance, callers ask Get<T>().
using System;

namespace Caliburn.Micro
{
    public static class IoC
    {
        /// <summary>Set by the application's start code: gives the instance of a type (and key).</summary>
        public static Func<Type, string, object> GetInstance = (service, key) =>
        {
            throw new InvalidOperationException("IoC is not initialized.");
        };

        public static T Get<T>(string key = null)
        {
            return (T) GetInstance(typeof(T), key);
        }
    }
}
