using System;
using System.Collections.Generic;

namespace Cyravex.ServiceLocation
{
    /// <summary>
    /// Extends IServiceProvider. The generic GetInstance forms throw when nothing is found, and the
    /// TryGetInstance forms return default instead, which is null for reference types.
    /// </summary>
    public interface IServiceLocator : IServiceProvider
    {
        /// <summary>
        /// Gets all available instances of the service locator.
        /// </summary>
        /// <param name="serviceType"></param>
        /// <returns></returns>
        IEnumerable<object> GetAllInstances(Type serviceType);

        /// <summary>
        /// Gets all available instances of the service locator.
        /// </summary>
        /// <typeparam name="TService"></typeparam>
        /// <returns></returns>
        IEnumerable<TService> GetAllInstances<TService>();

        /// <summary>
        /// Non-generic twin of GetInstance&lt;TService&gt;; the caller must cast the result.
        /// </summary>
        object GetInstance(Type serviceType);

        /// <summary>
        /// Keyed lookup, so several registrations of one type can be told apart by key.
        /// </summary>
        object GetInstance(Type serviceType, string key);

        /// <summary>
        /// Gets a instance of <typeparamref name="TService"/> or throws an exception if not exists.
        /// </summary>
        /// <typeparam name="TService"></typeparam>
        /// <returns></returns>
        TService GetInstance<TService>();

        /// <summary>
        /// Gets a instance of <typeparamref name="TService"/> by the specified <paramref name="key"/> or throws an exception if not exists.
        /// </summary>
        /// <typeparam name="TService"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        TService GetInstance<TService>(string key);

        /// <summary>
        /// Tries to get an instance of <typeparamref name="TService"/> or returns the default value.
        /// </summary>
        /// <typeparam name="TService"></typeparam>
        /// <returns></returns>
        TService TryGetInstance<TService>();

        /// <summary>
        /// Tries to get an instance of <typeparamref name="TService"/> based on <paramref name="key"/> if exists; otherwise returns default value.
        /// </summary>
        /// <typeparam name="TService"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        TService TryGetInstance<TService>(string key);
    }
}
