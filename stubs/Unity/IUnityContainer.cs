// Stand-in for Unity 3's IUnityContainer (not served by any registry): the container's core calls; the
// generic forms the code uses are in UnityContainerExtensions.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Unity
{
    public interface IUnityContainer
    {
        IEnumerable<ContainerRegistration> Registrations { get; }

        IUnityContainer RegisterType(Type from, Type to, string name, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers);

        object Resolve(Type t, string name);

        IEnumerable<object> ResolveAll(Type t);
    }
}
