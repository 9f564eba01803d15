using Microsoft.Practices.Prism.Commands;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.SelectionTool.Product.DirectDeviceSelector.Model;
using static Cyravex.Business.GlobalConstants;
using Cyravex.Business.SelectionTool.Model;
using System;
using System.ComponentModel;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.DirectDeviceSelector.ViewModel
{
    /// <summary>
    /// ViewModel for displaying an valid device families tree depending on current device type selection.
    /// </summary>
    public class DirectDeviceSelectorTreeViewModel : ViewModelBase
    {
        private DirectDeviceSelectorModel _deviceSelectorModel;
        private ObservableCollection<TreeItemViewModel> _selectionItems;

        /// <summary>
        /// Creates a new instance of <see cref="DirectDeviceSelectorTreeViewModel"/>.
        /// </summary>
        /// <param name="ddModel">Model of the device selector.</param>
        public DirectDeviceSelectorTreeViewModel(DirectDeviceSelectorModel ddModel)
        {
            _deviceSelectorModel = ddModel;
            _deviceSelectorModel.PropertyChanged += OnDdModelPropertyChanged;

            CreateCommands();
        }

        /// <summary>
        /// Creates a new device type selection command.
        /// </summary>
        public DelegateCommand<TreeItemViewModel> CreateDeviceTypeCommand { get; private set; }

        /// <summary>
        /// Items to be selected
        /// </summary>
        public ObservableCollection<TreeItemViewModel> SelectionItems
        {
            get { return _selectionItems ?? (_selectionItems = new ObservableCollection<TreeItemViewModel>()); }
        }

        /// <summary>
        /// Registers all commands.
        /// </summary>
        private void CreateCommands()
        {
            CreateDeviceTypeCommand = new DelegateCommand<TreeItemViewModel>(OnCreateDeviceTypeCommandExecute);
        }

        /// <summary>
        /// Creates the tree items.
        /// </summary>
        private void CreateTreeItems()
        {
            ResetDevicesList();

            // Rebuilding always clears the old items first, so a null family leaves an empty tree.
            var currentDeviceFamily = _deviceSelectorModel.CurrentDeviceFamily;
            if (currentDeviceFamily == null)
            {
                return;
            }

            var searchItem = new CatalogItem(currentDeviceFamily.Name, string.Empty)
            {
                Position = currentDeviceFamily.CatalogPosition
            };
            var familyCatalog = _deviceSelectorModel.ProductService.GetCatalog("Family", searchItem).ToList();
            if (familyCatalog.Any())
            {
                CreateTreeItemsFromFamilyCatalog(familyCatalog, currentDeviceFamily);
            }
            else
            {
                // A family without catalog entries is treated as a configuration error and throws;
                // the handler that calls this does not catch it.
                throw new ArgumentException(string.Format("No device family catalog defined for selected device family {0}.", currentDeviceFamily.Name));
            }

            // All catalog entries may have been filtered out by IgnoreInDirectDeviceSelector,
            // leaving nothing to expand.
            if (!SelectionItems.Any())
            {
                return;
            }

            var selectionFirst = GetFirstPossibleSelectionItem();
            if (selectionFirst == null)
            {
                return;
            }

            selectionFirst.IsExpanded = true;
            ExpandFirstSubItem(selectionFirst);
        }

        /// <summary>
        /// Creates the necessary tree item view models.
        /// </summary>
        /// <param name="familyCatalog">Selected family catalog.</param>
        /// <param name="deviceFamily">Device family, relates to family catalog.</param>
        private void CreateTreeItemsFromFamilyCatalog(IEnumerable<CatalogItem> familyCatalog, DeviceFamily deviceFamily)
        {
            // Entries flagged "CanNotBeCreatedAsDevice" are left out of the tree.
            foreach (var catalogItem in familyCatalog.Where(catalogItem => !_deviceSelectorModel.IgnoreInDirectDeviceSelector(catalogItem.Id)))
            {
                var item = new TreeItemViewModel(_deviceSelectorModel, catalogItem, deviceFamily);
                // Each subscription is undone in ResetDevicesList; items added elsewhere must do
                // the same to avoid keeping handlers alive.
                item.ExpandChanged += OnExpandChanged;
                SelectionItems.Add(item);
            }
        }

        /// <summary>
        /// Releases used resources.
        /// </summary>
        public override void Dispose()
        {
            Reset();
        }

        /// <summary>
        /// Expands first children of specific identifiable.
        /// </summary>
        /// <param name="viewModel">Identifiable view model.</param>
        private void ExpandFirstSubItem(TreeItemViewModel viewModel)
        {
            var children = viewModel.Children;
            // The first child is expanded only when its catalog property "ExpandFirstSubItem" is
            // true; this runs on every expand, so the auto-expansion cascades one level at a time.
            if (children.Any() && _deviceSelectorModel.ProductService.GetPropertyValueById(
                    children.First().CurrentIdentifiable, "ExpandFirstSubItem").AsBool())
            {
                children.First().IsExpanded = true;
            }
        }

        /// <summary>
        /// Gets the first selection that can be expanded and has valid children.
        /// </summary>
        private TreeItemViewModel GetFirstPossibleSelectionItem()
        {
            return SelectionItems.FirstOrDefault(item => item.IsArticle || item.IsFolder || item.IsGrouping || item.IsDeviceType);
        }

        #region EventHandler

        /// <summary>
        /// Called when the command for creating a new device type has been executed.
        /// </summary>
        /// <param name="treeItemViewModel">Selected tree item.</param>
        private void OnCreateDeviceTypeCommandExecute(TreeItemViewModel treeItemViewModel)
        {
            if (_deviceSelectorModel == null)
            {
                return;
            }

            // Creation needs a device type id to be set; a double-click on a tree item before one
            // is chosen does nothing.
            if (_deviceSelectorModel.CurrentDeviceTypeId == null)
            {
                return;
            }

            if (treeItemViewModel == null || !treeItemViewModel.IsSelectable)
            {
                return;
            }

            // This only raises a notification on the model; the window view model reacts to it and
            // runs its create device command.
            _deviceSelectorModel.CreateDeviceTypeExecute();
        }

        /// <summary>
        /// Called when a property in the model changed.
        /// </summary>
        /// <param name="sender">Notification sender.</param>
        /// <param name="e">Notification arguments.</param>
        private void OnDdModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case DirectDeviceSelectorModel.CurrentDeviceFamilyChanged:
                    CreateTreeItems();
                    // Selection comes after the rebuild so it targets the new first item.
                    SelectFirstItem();
                    break;
            }
        }

        /// <summary>
        /// Called when the expand state of an item changed.
        /// </summary>
        /// <param name="viewModel">Changed item view model.</param>
        private void OnExpandChanged(TreeItemViewModel viewModel)
        {
            if (viewModel == null)
            {
                return;
            }

            ExpandFirstSubItem(viewModel);
        }

        #endregion

        /// <summary>
        /// Sets the instance to it's initial state.
        /// </summary>
        public override void Reset()
        {
            // Nulling the command leaves bindings to it with nothing to execute after Reset.
            CreateDeviceTypeCommand = null;
            ResetDevicesList();

            if (_deviceSelectorModel != null)
            {
                _deviceSelectorModel.PropertyChanged -= OnDdModelPropertyChanged;
            }

            _deviceSelectorModel = null;
        }

        /// <summary>
        /// Resets the list of displayed selection items
        /// </summary>
        private void ResetDevicesList()
        {
            foreach (var item in SelectionItems)
            {
                item.ExpandChanged -= OnExpandChanged;
                item.Reset();
            }
            SelectionItems.Clear();
        }

        /// <summary>
        /// Selects the first item in a sequence.
        /// </summary>
        private void SelectFirstItem()
        {
            var firstItem = SelectionItems.FirstOrDefault();
            if (firstItem != null)
            {
                firstItem.SetSelectionState(true);
            }
        }
    }
}
