using System.Linq;
using Cyravex.Business.ProductDefinition.Model.Article;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.Core;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels
{
    /// <summary>
    /// One article of an article option; the article is the first one the value points to.
    /// </summary>
    public class ArticleOptionValueViewModel : OptionValueViewModelBase
    {
        public ArticleOptionValueViewModel(ArticleOptionValue optionValue, ProductDefinitionConfiguratorCore core)
            : base(optionValue, core)
        {
        }

        public string Mlfb
        {
            get { return OptionValue.Edges.Select(e => e.Target).OfType<Article>().First().Mlfb; }
        }
    }
}
