/*
 * Builds, once for the whole class, a Unity container with the text, locale, settings, logger,
 * editions and database services, and hands its text component to SitopArticleViewModel. The view
 * model is tested on plain Article and Accessory objects. Its description comes from the article's
 * ArticleText property or, without one, from program texts. Its row properties flatten the ERow
 * and CRow dictionaries. An edited description is written back to the article and raises
 * PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Cyravex.Base.Locale;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.Services;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Collections.Generic;
using Cyravex.Logging;
using Cyravex.Reflection;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.SelectionTool.Platform;
using Cyravex.SelectionTool.Platform.Data.DatabaseService;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService;
using Cyravex.SelectionTool.Platform.Text;
using Cyravex.Talnedor.Product.SitopConfigurator.ViewModels;
using Cyravex.ServiceLocation;
using Cyravex.SelectionTool.ProductSystem.XML;
using Cyravex.Text;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Talnedor.Product.SitopConfigurator.Tests
{
    public class SitopArticleViewModelTests
    {
        // The program's text component over 035's LocaleTextService and the data folder, the editions service
        // reading 054's AppSettings as the Bootstrapper registers them (Mono can't build the dialog service).
        static readonly TextAppComponent Texts = Provider();

        /// <summary>
        /// Static, so the container is built once when the Texts field initializes, and every test
        /// shares its singletons.
        /// </summary>
        static TextAppComponent Provider()
        {
            // MainAssembly is static and shared with other tests, so it is set only if still null.
            if (AssemblyHelper.MainAssembly == null)
                AssemblyHelper.MainAssembly = typeof(SitopArticleViewModelTests).Assembly;
            // Gives the test thread a SynchronizationContext, so components that capture
            // SynchronizationContext.Current find one.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            var container = new UnityContainer();
            var locator = new ServiceLocatorService(container);
            // The global service locator now resolves from this container, so later code that asks
            // ServiceLocator gets these registrations.
            ServiceLocator.SetAction(() => locator);
            container.RegisterType<IXmlResourceService, XmlResourceService>(new ContainerControlledLifetimeManager());
            container.RegisterType<ILocaleAppComponent, LocaleAppComponent>(new ContainerControlledLifetimeManager());
            container.RegisterType<IAppSettings, AppSettings>(new ContainerControlledLifetimeManager());
            // The InjectionConstructor fixes the logger's arguments: null, a log folder under the
            // temp path, and the name 1.
            container.RegisterType<ILogger, Logger>(new ContainerControlledLifetimeManager(), new InjectionConstructor(null, Path.Combine(Path.GetTempPath(), "t067log"), "1"));
            container.RegisterType<ILocaleTextService, LocaleTextService>(new ContainerControlledLifetimeManager());
            container.RegisterType<ITextProvider<string>, TextAppComponent>(new ContainerControlledLifetimeManager());
            // The editions service's arguments are resolved right away, so the settings, text
            // provider, logger and locale must be registered above it; the third argument stays
            // null.
            container.RegisterType<IEditionsService, EditionsService>(new ContainerControlledLifetimeManager(), new InjectionConstructor(container.Resolve<IAppSettings>(),
                container.Resolve<ITextProvider<string>>(), null, container.Resolve<ILogger>(), container.Resolve<ILocaleAppComponent>()));
            container.RegisterType<IApplicationDatabaseService, XmlDatabaseService>(new ContainerControlledLifetimeManager());
            // The culture is set to English before the texts are first read, so the asserted
            // descriptions come out in English.
            container.Resolve<ILocaleAppComponent>().CurrentCulture = new CultureInfo("en");
            // The cast is needed because the view model takes the concrete TextAppComponent; the
            // singleton registration makes it the same instance every time.
            return (TextAppComponent)container.Resolve<ITextProvider<string>>();
        }

        [Fact]
        public void ShowsTextAndRowsOfTheArticle_AndWritesAnEditedDescriptionBack()
        {
            var article = new Article("6EP3436-8SB00-0AY0");
            // Each row dictionary becomes key=value lines joined by Environment.NewLine in
            // insertion order, as the ERows and CRows checks show.
            article.SetProperty("ERow", new ScalarTypeDictionary<string, object> { { "E1", "24V" }, { "E2", "5A" } });
            article.SetProperty("CRow", new ScalarTypeDictionary<string, object> { { "C1", "DIN" } });
            var model = new SitopArticleViewModel(article, Texts);

            Assert.Equal("SITOP PSU8200 24 V/20 A", model.Description);
            Assert.Equal("E1=24V" + Environment.NewLine + "E2=5A", model.ERows);
            Assert.Equal("C1=DIN", model.CRows);

            var changed = new List<string>();
            model.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            // Setting the same value twice raises only one change, and an empty string raises a
            // second one. Yet ArticleText keeps Edited, so an empty description is not written
            // back.
            model.Description = "Edited";
            model.Description = "Edited";
            model.Description = "";
            Assert.Equal("Edited", article.GetProperty("ArticleText"));
            Assert.Equal(new[] { "Description", "Description" }, changed);
        }

        [Fact]
        public void WithoutArticleText_TheDefaultText_OfDeviceOrAccessory_IsShown()
        {
            // With no ArticleText, an Article falls back to the device default text and an
            // Accessory to the accessory default text.
            Assert.Equal("SITOP power supply", new SitopArticleViewModel(new Article("6EP1"), Texts).Description);
            Assert.Equal("SITOP accessory", new SitopArticleViewModel(new Accessory("6EP2"), Texts).Description);
        }
    }
}
