// Stand-in for Unity 3's ContainerRegistration (not served by any registry): one RegisterType call, as
// IUnityContainer.Registrations lists it.
using System;

namespace Microsoft.Practices.Unity
{
    public class ContainerRegistration
    {
        internal ContainerRegistration(Type registeredType, Type mappedToType, string name)
        {
            RegisteredType = registeredType;
            MappedToType = mappedToType;
            Name = name;
        }

        public Type RegisteredType { get; private set; }

        internal Type MappedToType { get; private set; }

        internal string Name { get; private set; }
    }
}
