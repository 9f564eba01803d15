// Stand-in for Unity 3's UnityContainer (not served by any registry): maps a registered type (and name) to
// the type to build; the lifetime manager and injection members belong to the built type and name, so
// several interfaces mapped to one class with ContainerControlledLifetimeManager share one instance. A type
// not registered is built when it is a concrete class; its greediest public constructor is used unless an
// InjectionConstructor says otherwise, each parameter resolved from the container. The container resolves
// IUnityContainer as itself. ResolveAll gives the named registrations of a type. No container-wide lock is
// held while a constructor runs; a singleton is built once under its lifetime manager's lock.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Microsoft.Practices.Unity
{
    public class UnityContainer : IUnityContainer
    {
        private readonly List<ContainerRegistration> _registrations = new List<ContainerRegistration>();
        private readonly Dictionary<Tuple<Type, string>, LifetimeManager> _lifetimes = new Dictionary<Tuple<Type, string>, LifetimeManager>();
        private readonly Dictionary<Tuple<Type, string>, InjectionConstructor> _constructors = new Dictionary<Tuple<Type, string>, InjectionConstructor>();
        private readonly object _sync = new object();

        public IEnumerable<ContainerRegistration> Registrations
        {
            get
            {
                lock (_sync)
                {
                    return _registrations.ToArray();
                }
            }
        }

        public IUnityContainer RegisterType(Type from, Type to, string name, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers)
        {
            lock (_sync)
            {
                _registrations.RemoveAll(r => r.RegisteredType == from && r.Name == name);
                _registrations.Add(new ContainerRegistration(from, to, name, lifetimeManager));

                Tuple<Type, string> buildKey = Tuple.Create(to, name);
                if (lifetimeManager != null)
                {
                    _lifetimes[buildKey] = lifetimeManager;
                }

                InjectionConstructor constructor = injectionMembers.OfType<InjectionConstructor>().LastOrDefault();
                if (constructor != null)
                {
                    _constructors[buildKey] = constructor;
                }
            }

            return this;
        }

        public object Resolve(Type t, string name)
        {
            if (t == typeof(IUnityContainer))
            {
                return this;
            }

            Tuple<Type, string> buildKey;
            LifetimeManager lifetime;
            lock (_sync)
            {
                ContainerRegistration registration = _registrations.FirstOrDefault(r => r.RegisteredType == t && r.Name == name);
                buildKey = Tuple.Create(registration != null ? registration.MappedToType : t, name);
                _lifetimes.TryGetValue(buildKey, out lifetime);
            }

            if (lifetime == null)
            {
                return Build(buildKey);
            }

            lock (lifetime)
            {
                object existing = lifetime.GetValue();
                if (existing != null)
                {
                    return existing;
                }

                object built = Build(buildKey);
                lifetime.SetValue(built);
                return built;
            }
        }

        public IEnumerable<object> ResolveAll(Type t)
        {
            return Registrations.Where(r => r.RegisteredType == t && r.Name != null).Select(r => Resolve(t, r.Name)).ToList();
        }

        private object Build(Tuple<Type, string> buildKey)
        {
            Type type = buildKey.Item1;
            InjectionConstructor injectionConstructor;
            lock (_sync)
            {
                _constructors.TryGetValue(buildKey, out injectionConstructor);
            }

            if (injectionConstructor != null)
            {
                return injectionConstructor.Construct(type);
            }

            if (type.IsAbstract || type.IsInterface || type.IsPrimitive || type == typeof(string))
            {
                throw new InvalidOperationException($"Resolution of {type} failed: it is not registered and can't be constructed.");
            }

            ConstructorInfo constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            if (constructor == null)
            {
                throw new InvalidOperationException($"Resolution of {type} failed: it has no public constructor.");
            }

            // An optional parameter whose type is not registered takes its default value.
            return constructor.Invoke(constructor.GetParameters().Select(p => p.IsOptional && p.ParameterType.IsInterface && !Registrations.Any(r => r.RegisteredType == p.ParameterType && r.Name == null) ? p.DefaultValue : Resolve(p.ParameterType, null)).ToArray());
        }
    }
}
