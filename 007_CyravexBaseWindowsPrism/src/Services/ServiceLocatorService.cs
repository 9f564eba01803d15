using Cyravex.ServiceLocation;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;

namespace Cyravex.Base.Windows.Prism.Services
{
    /// <summary>
    /// Ein SerivceLocatorAdapter_UnityContainer benutzt einen UnityContainer um Abhängigkeiten aufzulösen.
    /// </summary>
    public class ServiceLocatorService : IServiceLocator
    {
        /// <summary>
        /// Adapter that forwards every lookup to the wrapped Unity container.
        /// </summary>
        private readonly IUnityContainer _container;

        /// <summary>
        /// Creates a new instance of the ServiceLocatorImpl that wraps the Unity 
        /// dependency container.
        /// </summary>
        /// <param name="container">The container that will be used to resolve instances.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="container"/> is <see langword="null" />.</exception>
        public ServiceLocatorService(IUnityContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }
            _container = container;

        }

        /// <summary>
        /// Get all instance of a type.
        /// </summary>
        /// <param name="serviceType">Type of object requested.</param>
        /// <returns>Sequence of instances of the requested <paramref name="serviceType"/>.</returns>
        public IEnumerable<object> GetAllInstances(Type serviceType)
        {
            return _container.ResolveAll(serviceType);
        }

        /// <summary>
        /// Get all instance of the given <typeparamref name="TService"/>.
        /// </summary>
        /// <typeparam name="TService">
        /// Type of object requested.
        /// </typeparam>
        /// <returns>
        /// Sequence of service instance objects.
        /// </returns>
        public IEnumerable<TService> GetAllInstances<TService>()
        {
            return _container.ResolveAll<TService>();
        }

        /// <summary>
        /// Get an instance of the given <paramref name="serviceType"/>.
        /// </summary>
        /// <param name="serviceType">
        /// Type of object requested.
        /// </param>
        /// <returns>
        /// The requested service instance.
        /// </returns>
        public object GetInstance(Type serviceType)
        {
            // Resolve may build unregistered concrete types and throws on failure; use
            // TryGetInstance for a null result.
            return _container.Resolve(serviceType);
        }

        /// <summary>
        /// Get an instance of the given named <paramref name="serviceType"/>.
        /// </summary>
        /// <param name="serviceType">Type of object requested.</param>
        /// <param name="key">Name the requested service was registered.</param>
        /// <returns>The requested service instance.</returns>
        public object GetInstance(Type serviceType, string key)
        {
            return _container.Resolve(serviceType, key);
        }

        /// <summary>
        /// Get an instance of the given <typeparamref name="TService"/>.
        /// </summary>
        /// <typeparam name="TService">Type of object requested.</typeparam>
        /// <returns>The requested service instance.</returns>
        public TService GetInstance<TService>()
        {
            return _container.Resolve<TService>();
        }

        /// <summary>
        /// Get an instance of the given named <typeparamref name="TService"/>.
        /// </summary>
        /// <typeparam name="TService">Type of object requested.</typeparam>
        /// <param name="key">Name the requested service was registered.</param>
        /// <returns>The requested service instance.</returns>
        public TService GetInstance<TService>(string key)
        {
            return _container.Resolve<TService>(key);
        }

        /// <summary>
        /// Get an instance of the given <paramref name="serviceType"/>.
        /// </summary>
        /// <param name="serviceType">
        /// Type of object requested.
        /// </param>
        /// <returns>
        /// The requested service instance.
        /// </returns>
        public object GetService(Type serviceType)
        {
            return _container.Resolve(serviceType);
        }

        /// <summary>
        /// Versucht einen Service der generischen Type zu bekommen und liefert null, falls der Service nicht existiert
        /// </summary>
        /// <typeparam name="TService"></typeparam>
        /// <returns></returns>
        public TService TryGetInstance<TService>()
        {
            // Returns a value only when TService is registered without regard to name; an
            // unregistered type yields default, null for reference types, instead of letting Unity
            // construct it.
            try
            {
                foreach (var reg in _container.Registrations)
                {
                    if (reg.RegisteredType == typeof(TService))
                    {
                        return this.GetInstance<TService>();
                    }
                }

                return default(TService);
            }
            catch (Exception exc)
            {
                //Logging darf natürlich nur verwendet werden wenn dieser Service existiert
                var logSvc = typeof(TService) == typeof(Cyravex.Logging.ILogger)
                    ? default(Cyravex.Logging.ILogger)
                    : this.TryGetInstance<Cyravex.Logging.ILogger>();
                if (logSvc != null)
                {
                    logSvc.Warning(
                        new ServiceLocatorException("service could not found.", exc), this);
                }

                return default(TService);
            }


        }

        /// <summary>
        /// Versucht einen benannten Service mit generischen Type zu bekommen und liefert null, falls der Service nicht existiert
        /// </summary>
        /// <typeparam name="TService"></typeparam>
        /// <param name="key">Name unter dem der Service registiert ist.</param>
        /// <returns></returns>
        public TService TryGetInstance<TService>(string key)
        {
            // Unlike the unnamed overload, there is no registration check; any resolve failure is
            // logged as a warning and mapped to default.
            try
            {
                return this.GetInstance<TService>(key);
            }
            catch (Exception exc)
            {
                var logSvc = this.TryGetInstance<Cyravex.Logging.ILogger>();
                if (logSvc != null)
                {
                    logSvc.Warning(
                        new ServiceLocatorException("service could not found.", exc), this);
                }

                return default(TService);
            }
        }
    }
}
