/*
 * Holds one process-wide factory delegate that yields the current IServiceLocator. Current calls
 * it on every read, and throws ServiceLocatorException until SetAction has stored one.
 */
using System;

namespace Cyravex.ServiceLocation
{
    public static class ServiceLocator
    {
        private static Func<IServiceLocator> _delegate;

        public static IServiceLocator Current
        {
            get
            {
                if (null == _delegate)
                    throw new ServiceLocatorException("ServiceLocatorHandler not set");

                return _delegate.Invoke();
            }
        }

        public static bool HasCurrent
        {
            get
            {
                return (null != _delegate);
            }
        }

        /// <summary>
        /// Passing null clears the factory, so HasCurrent turns false and Current throws again.
        /// </summary>
        public static void SetAction(Func<IServiceLocator> @delegate)
        {
            _delegate = @delegate;
        }
    }
}
