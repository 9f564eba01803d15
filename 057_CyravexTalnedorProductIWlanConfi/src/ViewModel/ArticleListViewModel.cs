using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel
{
    /// <summary>
    /// One article list of the accessory page: its rows are the elements of the model list of the
    /// given name, each shown through an <see cref="ArticleRowViewModel"/>.
    /// </summary>
    public class ArticleListViewModel : CompositionViewModel
    {
        public ArticleListViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel, string articleListName)
            : base(core, compositionModel)
        {
            ArticleRows = new ObservableUserSelectionList(core, compositionModel, articleListName);
        }

        public ObservableUserSelectionList ArticleRows { get; }

        public override void Refresh()
        {
            base.Refresh();
            ArticleRows.Refresh();
        }

        public override void Reset()
        {
            ArticleRows.Reset();
            base.Reset();
        }
    }
}
