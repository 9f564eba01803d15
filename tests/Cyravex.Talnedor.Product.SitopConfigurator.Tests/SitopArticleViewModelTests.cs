using System;
using System.Collections.Generic;
using System.Globalization;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Talnedor.Product.SitopConfigurator.ViewModels;
using Cyravex.ServiceLocation;
using Cyravex.SelectionTool.ProductSystem.XML;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Talnedor.Product.SitopConfigurator.Tests
{
    public class SitopArticleViewModelTests
    {
        // The texts the view model looks up; like the program's text database, an id without text comes back as is.
        // The text database has no implementation in the parts yet.
        class Texts : Dictionary<string, string>, ILocaleTextService
        {
            public string GetText(string textId, CultureInfo cultureInfo, EditionsFilterMode editionsFilterMode) => TryGetValue(textId, out var text) ? text : textId;
        }

        // The program's text component, which finds the program's locale component through the service locator.
        static TextAppComponent Provider(Texts texts)
        {
            var container = new UnityContainer();
            container.RegisterType<IXmlResourceService, XmlResourceService>(new ContainerControlledLifetimeManager());
            container.RegisterType<ILocaleAppComponent, LocaleAppComponent>(new ContainerControlledLifetimeManager());
            var locator = new ServiceLocatorService(container);
            ServiceLocator.SetAction(() => locator);
            return new TextAppComponent(locator.GetInstance<ILocaleAppComponent>(), texts);
        }

        [Fact]
        public void ShowsTextAndRowsOfTheArticle_AndWritesAnEditedDescriptionBack()
        {
            var article = new Article("6EP3436");
            article.SetProperty("ERow", new ScalarTypeDictionary<string, object> { { "E1", "24V" }, { "E2", "5A" } });
            article.SetProperty("CRow", new ScalarTypeDictionary<string, object> { { "C1", "DIN" } });
            var model = new SitopArticleViewModel(article, Provider(new Texts { { "6EP3436", "SITOP PSU" } }));

            Assert.Equal("SITOP PSU", model.Description);
            Assert.Equal("E1=24V" + Environment.NewLine + "E2=5A", model.ERows);
            Assert.Equal("C1=DIN", model.CRows);

            var changed = new List<string>();
            model.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            model.Description = "Edited";
            model.Description = "Edited";
            model.Description = "";
            Assert.Equal("Edited", article.GetProperty("ArticleText"));
            Assert.Equal(new[] { "Description", "Description" }, changed);
        }

        [Fact]
        public void WithoutArticleText_TheDefaultText_OfDeviceOrAccessory_IsShown()
        {
            var texts = Provider(new Texts
            {
                { SitopArticleViewModel.SitopDefaultText, "Power supply" },
                { SitopArticleViewModel.SitopDefaultText + SitopArticleViewModel.DefaultTextExtension, "Accessory" }
            });

            Assert.Equal("Power supply", new SitopArticleViewModel(new Article("6EP1"), texts).Description);
            Assert.Equal("Accessory", new SitopArticleViewModel(new Accessory("6EP2"), texts).Description);
        }
    }
}
