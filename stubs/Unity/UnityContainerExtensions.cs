// Stand-in for Unity 3's UnityContainerExtensions (not served by any registry): the generic RegisterType,
// Resolve and ResolveAll forms the code calls, each forwarding to IUnityContainer.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Practices.Unity
{
    public static class UnityContainerExtensions
    {
        public static IUnityContainer RegisterType<TFrom, TTo>(this IUnityContainer container, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers) where TTo : TFrom
        {
            return container.RegisterType(typeof(TFrom), typeof(TTo), null, lifetimeManager, injectionMembers);
        }

        public static IUnityContainer RegisterType<TFrom, TTo>(this IUnityContainer container, string name, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers) where TTo : TFrom
        {
            return container.RegisterType(typeof(TFrom), typeof(TTo), name, lifetimeManager, injectionMembers);
        }

        /// <summary>
        /// Unity's Resolve and ResolveAll extensions also take params ResolverOverride[]; these
        /// stub forms take none, so no call here can pass overrides.
        /// </summary>
        public static object Resolve(this IUnityContainer container, Type t)
        {
            return container.Resolve(t, null);
        }

        public static T Resolve<T>(this IUnityContainer container)
        {
            return (T)container.Resolve(typeof(T), null);
        }

        public static T Resolve<T>(this IUnityContainer container, string name)
        {
            return (T)container.Resolve(typeof(T), name);
        }

        public static IEnumerable<T> ResolveAll<T>(this IUnityContainer container)
        {
            return container.ResolveAll(typeof(T)).Cast<T>();
        }
    }
}
