// Stand-in for Unity 3's ContainerRegistration (not served by any registry): one RegisterType call, as
// IUnityContainer.Registrations lists it.
using System;

namespace Microsoft.Practices.Unity
{
    public class ContainerRegistration
    {
        internal ContainerRegistration(Type registeredType, Type mappedToType, string name, LifetimeManager lifetimeManager)
        {
            RegisteredType = registeredType;
            MappedToType = mappedToType;
            Name = name;
            LifetimeManager = lifetimeManager;
        }

        public Type RegisteredType { get; private set; }

        public Type MappedToType { get; private set; }

        public string Name { get; private set; }

        public LifetimeManager LifetimeManager { get; private set; }
    }
}
