using System.Linq;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Base.Windows.Prism.Tests
{
    public class ServiceLocatorServiceTests
    {
        [Fact]
        public void Services_AreResolvedThroughTheContainer()
        {
            Env.Init();
            var aggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();

            Assert.IsType<EventAggregator>(aggregator);
            Assert.Same(aggregator, Env.Locator.GetService(typeof(IEventAggregator)));
            Assert.Same(Env.Locator.GetInstance<ITextProvider<string>>(), Env.Locator.GetInstance(typeof(ITextProvider<string>)));
        }

        [Fact]
        public void TryGetInstance_GivesOnlyRegisteredServices_NamedOnesByName()
        {
            var container = new UnityContainer();
            var locator = new ServiceLocatorService(container);
            Assert.Null(locator.TryGetInstance<EventAggregator>());
            Assert.Null(locator.TryGetInstance<IEventAggregator>());

            container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            container.RegisterType<IEventAggregator, EventAggregator>("web", new ContainerControlledLifetimeManager());

            Assert.Same(locator.GetInstance<IEventAggregator>(), locator.TryGetInstance<IEventAggregator>());
            var named = locator.TryGetInstance<IEventAggregator>("web");
            Assert.NotSame(locator.GetInstance<IEventAggregator>(), named);
            Assert.Same(named, locator.GetAllInstances<IEventAggregator>().Single());
        }
    }
}
