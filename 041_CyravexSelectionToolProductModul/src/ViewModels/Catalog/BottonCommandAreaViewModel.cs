/*
 * Drives the catalog's bottom command bar with three commands (pin assignment, accessories
 * chooser, cables and plugs), each enabled according to the catalog selection held by the
 * configurator core. The constructor creates the commands and subscribes to the core's
 * SelectedCatalogItemsChanged event. Each change stores the new selection and makes every command
 * re-query CanExecute. The CanExecute methods pick out article items and check product,
 * accessory-type and slot services. Dispose unsubscribes, then drops the commands and references.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Microsoft.Practices.Prism.Commands;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Business.SelectionTool.Model.Network;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Catalog
{
    public class BottonCommandAreaViewModel : MdcBaseViewModel
    {
        private ConfiguratorCore _core;
        /// <summary>
        /// Last selection pushed by the core event; it is null until the first event, so every
        /// check guards against null.
        /// </summary>
        private IEnumerable<CatalogItem> _selectedCatalogItems;

        /// <summary>
        /// With a null core, RegistEvents skips the subscription, the selection stays null and
        /// every command reports it cannot execute.
        /// </summary>
        public BottonCommandAreaViewModel(ConfiguratorCore core)
        {
            _core = core;
            RegistCommands();
            RegistEvents();
        }

        public DelegateCommand AccessoriesChooserCommand { get; private set; }
        public DelegateCommand CablesAndPlugsCommand { get; private set; }

        /// <summary>
        /// Always returns an empty string; the accessories CanExecute raises a change notification
        /// for it each time it is queried.
        /// </summary>
        public string CurrentAccessoryType
        {
            get { return string.Empty; }
        }

        public DelegateCommand PinAssignmentCommand { get; private set; }

        public override void Dispose()
        {
            base.Dispose();
            UnregistEvents();
            UnregistCommands();
            _core = null;
            _selectedCatalogItems = null;
        }

        private bool OnAccessoriesChooserCommandCanExecute()
        {
            RaisePropertyChanged(() => CurrentAccessoryType);

            var argumentItem = _selectedCatalogItems?.Where(item => item.IsArticle).ToList();
            // A null selection gives a null Count, which is not 1, so the command is disabled; two
            // selected articles also give false.
            if (argumentItem?.Count != 1) return false;

            var articleItem = argumentItem.First();

            // The accessory-type check runs with the first selected slot, or null when no slot is
            // selected, before the slot count is checked.
            if (!ServiceHelper.AccessoryTypeService.HasAccessoriesType(ServiceHelper.SolutionGraph, articleItem.Mlfb,
                _core.SelectedSlots.FirstOrDefault()))
                return false;

            if (_core.SelectedSlots.Count() != 1) return false;

            var slot = _core.SelectedSlots.First();

            // A slot holding a module accepts the article only if its MLFB matches the source or
            // target module; an empty slot accepts any article.
            return SlotHelper.HasModule(ServiceHelper.SolutionGraph, slot)
                ? (slot.Source as Module)?.Mlfb == articleItem.Mlfb || (slot.Target as Module)?.Mlfb == articleItem.Mlfb
                : true;
        }

        private void OnAccessoriesChooserCommandExecute()
        {
            // Counts all selected items, not only articles, so one article plus a non-article item
            // passes CanExecute but opens nothing here.
            if (_selectedCatalogItems == null || _selectedCatalogItems.Count() != 1) return;

            ConfiguratorLayoutHelper.RaiseOpenInfoPopup(
                PopupTypes.AccessoriesChooser, PopupAreas.Full, _selectedCatalogItems);
        }

        private bool OnPinAssignmentCommandCanExecute()
        {
            if (_selectedCatalogItems == null || _selectedCatalogItems.Count(item => item.IsArticle) != 1)
                return false;

            // Uses the first article's MLFB; the command is enabled only when the product service
            // returns at least one pin assignment.
            var pinAssignmentList = ServiceHelper.ProductService.GetArticlePinAssignment(_selectedCatalogItems.First(item => item.IsArticle).Mlfb);
            return pinAssignmentList.Any();
        }

        private void OnPinAssignmentCommandExecute()
        {
            if (_selectedCatalogItems == null || _selectedCatalogItems.Count() != 1) return;

            // Only the MLFBs of article items are passed to the popup.
            PinAssignmentHelper.DisplayPopup(_selectedCatalogItems
                .Where(item => item.IsArticle)
                .Select(item => item.Mlfb));
        }

        private void OnSelectedCatalogItemsChanged(IEnumerable<CatalogItem> catalogItems)
        {
            _selectedCatalogItems = catalogItems;
            RefreshCommands();
        }

        private void RefreshCommands()
        {
            // Null-conditional calls because UnregistCommands sets the commands to null while
            // events may still arrive.
            PinAssignmentCommand?.RaiseCanExecuteChanged();
            AccessoriesChooserCommand?.RaiseCanExecuteChanged();
            CablesAndPlugsCommand?.RaiseCanExecuteChanged();
        }

        internal sealed override void RegistCommands()
        {
            PinAssignmentCommand = new DelegateCommand(OnPinAssignmentCommandExecute, OnPinAssignmentCommandCanExecute);
            AccessoriesChooserCommand =
                new DelegateCommand(OnAccessoriesChooserCommandExecute, OnAccessoriesChooserCommandCanExecute);

            CablesAndPlugsCommand = new DelegateCommand(OnCablesAndPlugsCommandExecute, OnCablesAndPlugsCommandCanExecute);
        }

        private bool OnCablesAndPlugsCommandCanExecute()
        {
            if(null == _core?.CurrentDevice) return false;

            // Null items are dropped before IsArticle is read.
            var argumentItem = _selectedCatalogItems?.Where(item => null != item).Where(item => item.IsArticle).ToList();
            if (argumentItem?.Count != 1) return false;

            var catalogItem = argumentItem.First();
            
            if(null == catalogItem) return false;

            if (!ServiceHelper.ProductService.GetNetworkInterfacesWithNetworkPorts(catalogItem.Mlfb).Any()) return false;
            
            // The final decision comes from a navigation command built for the current device, not
            // for the selected article.
            return new GoToConnectedCablesAndPlugsDeviceCommand { SourceDevice = _core.CurrentDevice }.CanExecute(null);
        }

        private void OnCablesAndPlugsCommandExecute()
        {
            // Re-runs the full check because state may have changed since the button last queried
            // CanExecute.
            if (!OnCablesAndPlugsCommandCanExecute()) return;
            
            new GoToConnectedCablesAndPlugsDeviceCommand { SourceDevice = _core.CurrentDevice }.Execute(null);
        }

        internal sealed override void RegistEvents()
        {
            if (_core != null)
                _core.SelectedCatalogItemsChanged += OnSelectedCatalogItemsChanged;
        }

        internal override void UnregistCommands()
        {
            PinAssignmentCommand = null;
            AccessoriesChooserCommand = null;
            CablesAndPlugsCommand = null;
        }

        internal override void UnregistEvents()
        {
            // Dispose calls this before clearing _core; after that the null guard would skip the
            // unsubscription and leave the handler attached.
            if (_core != null)
                _core.SelectedCatalogItemsChanged -= OnSelectedCatalogItemsChanged;
        }
    }
}
