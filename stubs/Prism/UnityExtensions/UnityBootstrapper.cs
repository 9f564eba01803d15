// Stand-in for Prism 5's UnityBootstrapper (not served by any registry). Run builds the container and
// configures it (by default the container also gives one EventAggregator as IEventAggregator), fills the
// module catalog, points ServiceLocator.Current at the container, creates the shell and then builds each
// module of the catalog from the container and initializes it, in catalog order.
using System;
using System.Windows;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;

namespace Microsoft.Practices.Prism.UnityExtensions
{
    public abstract class UnityBootstrapper
    {
        private bool _useDefaultConfiguration;

        protected IUnityContainer Container { get; private set; }

        protected ModuleCatalog ModuleCatalog { get; private set; }

        public void Run(bool runWithDefaultConfiguration)
        {
            _useDefaultConfiguration = runWithDefaultConfiguration;
            Container = new UnityContainer();
            ConfigureContainer();
            ModuleCatalog = new ModuleCatalog();
            ConfigureModuleCatalog();
            ConfigureServiceLocator();
            CreateShell();
            InitializeModules();
        }

        protected virtual void ConfigureContainer()
        {
            if (_useDefaultConfiguration)
            {
                Container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            }
        }

        protected virtual void ConfigureModuleCatalog()
        {
        }

        protected virtual void ConfigureServiceLocator()
        {
            ContainerServiceLocator locator = new ContainerServiceLocator(Container);
            ServiceLocator.SetLocatorProvider(() => locator);
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeModules()
        {
            foreach (ModuleInfo moduleInfo in ModuleCatalog.Modules)
            {
                if (moduleInfo.InitializationMode == InitializationMode.WhenAvailable)
                {
                    ((IModule)Container.Resolve(Type.GetType(moduleInfo.ModuleType, true))).Initialize();
                }
            }
        }

        private sealed class ContainerServiceLocator : IServiceLocator
        {
            private readonly IUnityContainer _container;

            public ContainerServiceLocator(IUnityContainer container)
            {
                _container = container;
            }

            public TService GetInstance<TService>()
            {
                return _container.Resolve<TService>();
            }
        }
    }
}
