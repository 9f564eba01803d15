using System;
using System.Collections.Generic;
using System.Globalization;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Talnedor.Product.SitopConfigurator.ViewModels;
using Cyravex.Text;
using Xunit;

namespace Cyravex.Talnedor.Product.SitopConfigurator.Tests
{
    public class SitopArticleViewModelTests
    {
        // The texts the view model looks up; like the program's provider, an id without text comes back as is.
        class Texts : Dictionary<string, string>, ITextProvider<string>
        {
            public CultureInfo CurrentCulture => CultureInfo.InvariantCulture;
            public event Action<CultureInfo> TextChanged;
            public string GetText(string id) => TryGetValue(id, out var text) ? text : id;
            public string GetTextPreview(string id) => GetText(id);
            public void Dispose() { }
        }

        [Fact]
        public void ShowsTextAndRowsOfTheArticle_AndWritesAnEditedDescriptionBack()
        {
            var article = new Article("6EP3436");
            article.SetProperty("ERow", new ScalarTypeDictionary<string, object> { { "E1", "24V" }, { "E2", "5A" } });
            article.SetProperty("CRow", new ScalarTypeDictionary<string, object> { { "C1", "DIN" } });
            var model = new SitopArticleViewModel(article, new Texts { { "6EP3436", "SITOP PSU" } });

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
            var texts = new Texts
            {
                { SitopArticleViewModel.SitopDefaultText, "Power supply" },
                { SitopArticleViewModel.SitopDefaultText + SitopArticleViewModel.DefaultTextExtension, "Accessory" }
            };

            Assert.Equal("Power supply", new SitopArticleViewModel(new Article("6EP1"), texts).Description);
            Assert.Equal("Accessory", new SitopArticleViewModel(new Accessory("6EP2"), texts).Description);
        }
    }
}
