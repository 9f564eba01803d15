using System;
using System.Collections.Generic;
using System.Globalization;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cyravex.Base.Windows.Prism.Tests
{
    /// <summary>
    /// The container behind the service locator, as the program sets it up, with stand-ins for the
    /// locale component and the text database whose implementations live in higher parts.
    /// </summary>
    internal static class Env
    {
        public static readonly UnityContainer Container = new UnityContainer();
        public static readonly ServiceLocatorService Locator = new ServiceLocatorService(Container);

        static Env()
        {
            Container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            Container.RegisterType<ILocaleAppComponent, Locale>(new ContainerControlledLifetimeManager());
            Container.RegisterType<ILocaleTextService, Texts>(new ContainerControlledLifetimeManager());
            Container.RegisterType<ITextProvider<string>, TextAppComponent>(new ContainerControlledLifetimeManager());
            ServiceLocator.SetAction(() => Locator);
        }

        /// <summary>Runs the static set-up before a test needs it.</summary>
        public static void Init()
        {
        }

        public static Texts Texts => (Texts)Locator.GetInstance<ILocaleTextService>();

        public static Locale Locale => (Locale)Locator.GetInstance<ILocaleAppComponent>();
    }

    internal sealed class Texts : Dictionary<string, string>, ILocaleTextService
    {
        public string GetText(string textId, CultureInfo cultureInfo, EditionsFilterMode editionsFilterMode = EditionsFilterMode.Use)
        {
            string text;
            return TryGetValue(cultureInfo.Name + "|" + textId, out text) ? text : textId;
        }
    }

    internal sealed class Locale : ILocaleAppComponent
    {
        private CultureInfo _culture = new CultureInfo("en");
        public CultureInfo CurrentCulture { get { return _culture; } set { _culture = value; CultureChanged?.Invoke(value); } }
        public CultureInfo CurrentCulturePreview { get; set; }
        public CultureInfo FallbackCulture { get; }
        public IEnumerable<CultureInfo> InstalledCultures { get; }
        public IEnumerable<CultureInfo> SupportedCultures { get; }
        public IEnumerable<CultureInfo> SupportedCulturesPreview { get; }
        public void SetCurrentCultureFromSystem() { throw new NotSupportedException(); }
        public void SetCurrentCulturePreviewFromSystem() { throw new NotSupportedException(); }
        public event Action<CultureInfo> CultureChanged;
        public event Action<CultureInfo> CultureChanging;
    }
}
