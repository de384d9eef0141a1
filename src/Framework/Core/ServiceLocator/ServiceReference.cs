using System;

namespace Pelsara.Framework.Core.ServiceLocator
{
    /// <summary>
    /// A field-sized handle to a service: Reference reads the instance registered in Service at
    /// the time of the call, so the handle never goes stale, and keeps it as CachedReference.
    /// </summary>
    public struct ServiceReference<T> where T : class
    {
        private T cached;

        public T Reference
        {
            get { return cached = Service<T>.Instance; }
        }

        /// <summary>
        /// The instance the last read of Reference gave, without asking Service again.
        /// </summary>
        public T CachedReference
        {
            get { return cached; }
        }

        public void WaitForInstance(Action<T> callback)
        {
            Service<T>.WaitForInstance(callback);
        }

        /// <summary>
        /// Lets fields be declared "= null" as serialized references are; the handle holds no
        /// instance of its own.
        /// </summary>
        public static implicit operator ServiceReference<T>(T service)
        {
            return default(ServiceReference<T>);
        }
    }
}
