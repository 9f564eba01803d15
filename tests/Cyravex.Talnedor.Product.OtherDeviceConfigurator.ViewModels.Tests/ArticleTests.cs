using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Xunit;

namespace Cyravex.Talnedor.Product.OtherDeviceConfigurator.ViewModels.Tests
{
    /// <summary>
    /// The articles of an other device, read through 035's product service over its data folder.
    /// A number outside the catalogue is looked up in the session's product store, which reads the
    /// structured context of 024's AppComponent; that one needs the statistics service, which reads
    /// WPF screen metrics: foreign numbers, their names and makers wait.
    /// </summary>
    public class ArticleTests
    {
        private readonly IProductService _products = Env.Get<IProductService>();
        private readonly ILocaleAppComponent _locale = Env.Get<ILocaleAppComponent>();

        [Fact]
        public void ACatalogueNumberIsTyped_TheArticleNamesItselfAndKeepsItsMaker_AndBlankInputIsIgnored()
        {
            var article = SolutionFactory.CreateArticle("ACME-1");
            var viewModel = new ArticleViewModel(_locale, _products, article);
            viewModel.Mlfb = "6ES7511-1AK02-0AB0";
            Assert.True(viewModel.IsKnownArticle);
            Assert.Equal(_products.GetArticleText("6ES7511-1AK02-0AB0", _locale.CurrentCulture), viewModel.Name);
            Assert.False(article.Properties.ContainsKey("ArticleText"));
            viewModel.Maker = "OtherDeviceConfigurator.Makers.Other";
            Assert.False(article.Properties.ContainsKey("Maker"));

            viewModel.Mlfb = "   ";
            viewModel.Name = " ";
            Assert.Equal("6ES7511-1AK02-0AB0", article.Mlfb);
            Assert.False(article.Properties.ContainsKey("ArticleText"));
            viewModel.ProposedOrderQuantity = 3;
            Assert.Equal(3, article.ProposedOrderQuantity);
        }
    }
}
