/*
 * Holds the state of the catalog's top command bar, which has three Prism commands that open
 * popups through ConfiguratorLayoutHelper. The constructor stores the ConfiguratorCore, creates
 * the commands and subscribes to the core's SelectedCatalogItemsChanged event. Each event stores
 * the new selection and re-queries CanExecute on all three commands so that bound buttons update.
 * The search popup receives the core's current device, while the article multiplier and technical
 * compare popups receive the stored selection. Dispose unsubscribes before dropping the core
 * reference, because UnregistEvents needs _core to detach the handler.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Configurator;
using Microsoft.Practices.Prism.Commands;


namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Catalog
{
    public class TopCommandAreaViewModel : MdcBaseViewModel
    {
        #region Construcotrs

        /// <summary>
        /// Commands are created before the event subscription, so the first selection change
        /// already finds them to refresh.
        /// </summary>
        public TopCommandAreaViewModel(ConfiguratorCore core)
        {
            _core = core;
            RegistCommands();
            RegistEvents();
        }

        /// <summary>
        /// UnregistEvents must run while _core is still set; once _core is nulled the handler can
        /// no longer be detached, and the core's event would keep this instance reachable.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            UnregistEvents();
            UnregistCommands();

            _core = null;
            _selectedCatalogItems = null;
        }

        #endregion

        private ConfiguratorCore _core;
        /// <summary>
        /// Holds the last selection pushed by the core. It is null until the first
        /// SelectedCatalogItemsChanged event, and each event replaces it rather than merging into
        /// it.
        /// </summary>
        private IEnumerable<CatalogItem> _selectedCatalogItems;
        #region Properties

        public DelegateCommand ArticleMultiplierCommand { get; private set; }

        public DelegateCommand SearchCommand { get; private set; }

        public DelegateCommand TechnicalCompareCommand { get; private set; }


        #endregion


        #region Methods

        /// <summary>
        /// Enabled only when the selection holds at least one item with IsArticle set. For example,
        /// three items of which one is an article give true, while a null or empty selection gives
        /// false.
        /// </summary>
        private bool OnArticleMultiplierCommandCanExecute()
        {
            if (null == _selectedCatalogItems || !_selectedCatalogItems.Any())
                return false;

            if (_selectedCatalogItems.All(item => !item.IsArticle))
                return false;

            return true;
        }

        /// <summary>
        /// Repeats the CanExecute checks because Execute can be invoked directly without CanExecute
        /// being consulted first.
        /// </summary>
        private void OnArticleMultiplierCommandExecute()
        {
            if (null == _selectedCatalogItems || !_selectedCatalogItems.Any())
                return;

            if (_selectedCatalogItems.All(item => !item.IsArticle))
                return;

            ConfiguratorLayoutHelper.RaiseOpenInfoPopup(PopupTypes.ArticleMultiplier, PopupAreas.TopRight,
                                                        _selectedCatalogItems);
        }

        private bool OnSearchCommandCanExecute()
        {
            return true;
        }

        private void OnSearchCommandExecute()
        {
            ConfiguratorLayoutHelper.RaiseOpenInfoPopup(PopupTypes.Search, PopupAreas.TopRight, _core.CurrentDevice);
        }

        private void OnSelectedCatalogItemsChanged(IEnumerable<CatalogItem> catalogItems)
        {
            _selectedCatalogItems = catalogItems;
            RefreshCommands();
        }

        private bool OnTechnicalCompareCommandCanExecute()
        {
            return true;
        }

        private void OnTechnicalCompareCommandExecute()
        {
            // The command is always enabled, so this popup may receive a null or empty selection
            // if no selection event has arrived yet.
            ConfiguratorLayoutHelper.RaiseOpenInfoPopup(PopupTypes.TechnicalCompare, PopupAreas.Full, _selectedCatalogItems);
        }

        /// <summary>
        /// The null checks skip commands that are not created yet or that UnregistCommands has
        /// already cleared.
        /// </summary>
        private void RefreshCommands()
        {
            if (null != SearchCommand) SearchCommand.RaiseCanExecuteChanged();
            if (null != TechnicalCompareCommand) TechnicalCompareCommand.RaiseCanExecuteChanged();
            if (null != ArticleMultiplierCommand) ArticleMultiplierCommand.RaiseCanExecuteChanged();
        }

        internal sealed override void RegistCommands()
        {
            SearchCommand = new DelegateCommand(OnSearchCommandExecute, OnSearchCommandCanExecute);
            TechnicalCompareCommand = new DelegateCommand(OnTechnicalCompareCommandExecute, OnTechnicalCompareCommandCanExecute);
            ArticleMultiplierCommand = new DelegateCommand(OnArticleMultiplierCommandExecute, OnArticleMultiplierCommandCanExecute);
        }

        /// <summary>
        /// Skipped when the core is null; a view model built without a core then never receives
        /// selection changes, and its article multiplier stays disabled.
        /// </summary>
        internal sealed override void RegistEvents()
        {
            if (null != _core)
                _core.SelectedCatalogItemsChanged += OnSelectedCatalogItemsChanged;
        }


        internal override void UnregistCommands()
        {
            SearchCommand = null;
            TechnicalCompareCommand = null;
            ArticleMultiplierCommand = null;
        }

        internal override void UnregistEvents()
        {
            if (null != _core)
                _core.SelectedCatalogItemsChanged -= OnSelectedCatalogItemsChanged;
        }

        #endregion
    }
}
