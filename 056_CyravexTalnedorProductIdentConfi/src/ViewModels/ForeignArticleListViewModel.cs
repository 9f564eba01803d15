/*
 * The single-list form of ArticleListViewModel: it mirrors one named foreign model list into
 * ForeignArticleRows. Refresh fetches the list model, Reset releases it, and the rows are rebuilt
 * whenever the list reports a change.
 */
using System.Collections.ObjectModel;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Product.IdentConfigurator.ViewModels
{
    public class ForeignArticleListViewModel : CompositionViewModel
    {
        private readonly string _foreignArticleListName;
        private UserSelectionConfiguratorList _foreignArticleRowsModel;

        public ForeignArticleListViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel,
            string foreignArticleListName)
            : base(core, compositionModel)
        {
            _foreignArticleListName = foreignArticleListName;
            ForeignArticleRows = new ObservableCollection<ListElementViewModel>();
        }

        public ObservableCollection<ListElementViewModel> ForeignArticleRows { get; }

        /// <summary>
        /// Read this only after Refresh, which assigns the list model.
        /// </summary>
        public bool ShowList
        {
            get { return _foreignArticleRowsModel.Visible; }
        }

        private void RefreshArticleRows(object sender, Cyravex.ComponentModel.ObjectChangedEventArgs e)
        {
            RefreshRowViewModels(_foreignArticleRowsModel, ForeignArticleRows);
            // The list's visibility may change along with its rows.
            RaisePropertyChanged(() => ShowList);
        }

        public override void Refresh()
        {
            base.Refresh();

            // The returned model replaces the stored one, and RefreshArticleRows is passed as the
            // change handler.
            _foreignArticleRowsModel = RefreshList(_foreignArticleRowsModel, ForeignArticleRows, _foreignArticleListName,
                RefreshArticleRows);
        }

        public override void Reset()
        {
            // Releases the list before the base, which is the reverse of Refresh.
            ResetList(_foreignArticleRowsModel, ForeignArticleRows, RefreshArticleRows);
            base.Reset();
        }
    }
}
