/*
 * Checks CacheAppComponent and its caches with a Unity container behind the ServiceLocator, in
 * which SessionCacheAppComponent is a container-held singleton. IpcTextCache belongs to each
 * CacheAppComponent instance. CommercialDataCache is read through whatever session component the
 * locator currently resolves, so every component shares it until a new registration replaces that
 * session. The second test covers the ICache contract: adding order, duplicate refusal, a copied
 * key list, GetOrAdd and Clear.
 */
using System;
using System.Linq;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.Cache;
using Cyravex.ServiceLocation;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.SelectionTool.Program.Cache.Tests
{
    public class CacheAppComponentTests
    {
        private readonly UnityContainer _container = new UnityContainer();

        public CacheAppComponentTests()
        {
            _container.RegisterType<ISessionCacheAppComponent, SessionCacheAppComponent>(new ContainerControlledLifetimeManager());
            var locator = new ServiceLocatorService(_container);
            // SetAction is called on the ServiceLocator type itself, so the locator is
            // process-wide state that the last test class to set it decides.
            ServiceLocator.SetAction(() => locator);
        }

        [Fact]
        public void Component_KeepsTextsPerInstanceAndCommercialDataPerSession()
        {
            var component = new CacheAppComponent();
            var key = new TextKey("T1", "de", "Program");
            component.IpcTextCache.Add(key, "Hallo");
            component.CommercialDataCache.Add("6ES7", 12.5);

            Assert.Equal("Hallo", component.IpcTextCache.GetKeyValue(key));
            // A second component starts with an empty text cache, yet it sees the 12.5 added
            // through the first, because both read the same session component.
            Assert.False(new CacheAppComponent().IpcTextCache.ContainsKey(key));
            Assert.Equal(12.5, new CacheAppComponent().CommercialDataCache.GetKeyValue("6ES7"));

            // A new session registered in the locator is seen on the next read.
            _container.RegisterType<ISessionCacheAppComponent, SessionCacheAppComponent>(new ContainerControlledLifetimeManager());
            Assert.Empty(component.CommercialDataCache.CacheKeys);
        }

        [Fact]
        public void Cache_KeepsAddingOrderAndRefusesDuplicates()
        {
            ICache<string, object> cache = new SessionCacheAppComponent().CommercialDataCache;
            cache.Add("a", "EUR");
            cache.Add("b", "USD");
            cache.Add("c", "CHF");
            // A duplicate key throws ArgumentException instead of overwriting "EUR".
            Assert.Throws<ArgumentException>(() => cache.Add("a", "GBP"));

            // Keys are a copy, so they may be removed while read; a removed key reads as null.
            foreach (var key in cache.CacheKeys.Where(k => k != "c"))
                cache.RemoveValue(key);
            // Once "a" and "b" are removed, re-adding "a" places it after "c", so the order
            // follows the latest Add, not the first one.
            cache.Add("a", "GBP");
            Assert.Equal(new[] { "c", "a" }, cache.CacheKeys);
            Assert.Null(cache.GetKeyValue("b"));

            var calls = 0;
            Func<object> factory = () => ++calls;
            // The factory runs only when the key is absent: the first call stores 1, and the
            // second returns that value without calling the factory again, so calls stays 1.
            Assert.Equal(1, cache.GetOrAdd("d", factory));
            Assert.Equal(1, cache.GetOrAdd("d", factory));
            // For an existing key, the given value is ignored and the stored "GBP" is returned.
            Assert.Equal("GBP", cache.GetOrAdd("a", "JPY"));
            cache.Clear();
            Assert.False(cache.ContainsKey("a"));
        }
    }
}
