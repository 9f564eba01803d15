/*
 * Marks a property so the selection engine can build an ArticleListViewModel for it from one
 * article option name or, when a second name is given, from both. CreateOption picks the view
 * model constructor by checking only whether the second name is empty.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.IdentConfigurator.ViewModels;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Core
{
    [System.AttributeUsage(System.AttributeTargets.Property)]
    internal class IdentArticleListOptionAttribute : UserSelectionOptionAttribute
    {
        /// <summary>
        /// The single-name constructor leaves ForeignArticleOptionName null, which sends
        /// CreateOption down the one-name path.
        /// </summary>
        public IdentArticleListOptionAttribute(string siemensArticleOptionName) : base(siemensArticleOptionName)
        {
            SiemensArticleOptionName = siemensArticleOptionName;
        }

        public IdentArticleListOptionAttribute(string siemensArticleOptionName, string foreignArticleOptionName) : base(siemensArticleOptionName) {
            SiemensArticleOptionName = siemensArticleOptionName;
            ForeignArticleOptionName = foreignArticleOptionName;
        }

        public string ForeignArticleOptionName { get; set; }

        public string SiemensArticleOptionName { get; set; }

        public override CompositionViewModel CreateOption(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition parent) {
            // A null or empty second name gives the one-name view model, so passing "" behaves
            // like using the single-name constructor.
            if(string.IsNullOrEmpty(ForeignArticleOptionName)) {
                return new ArticleListViewModel(core, parent, SiemensArticleOptionName);
            }
            return new ArticleListViewModel(core, parent, SiemensArticleOptionName, ForeignArticleOptionName);
        }
    }
}
