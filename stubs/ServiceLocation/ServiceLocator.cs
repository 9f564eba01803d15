// Stand-in for the Common Service Locator's static ServiceLocator (not served by any registry): Current
// asks the provider set last (UnityBootstrapper sets one over its container).
using System;

namespace Microsoft.Practices.ServiceLocation
{
    public static class ServiceLocator
    {
        private static Func<IServiceLocator> _provider;

        public static IServiceLocator Current
        {
            get
            {
                if (_provider == null)
                {
                    throw new InvalidOperationException("ServiceLocator.SetLocatorProvider has not been called.");
                }

                return _provider();
            }
        }

        public static void SetLocatorProvider(Func<IServiceLocator> newProvider)
        {
            _provider = newProvider;
        }
    }
}
