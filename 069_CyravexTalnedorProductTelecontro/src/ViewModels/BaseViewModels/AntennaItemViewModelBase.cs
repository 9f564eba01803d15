/*
 * Base view model for a list row that holds antennas, with a command that adds an antenna chosen
 * from a catalog popup. The command builds catalog settings through TelecontrolHelper, using
 * FilterCatalog to keep only antennas whose MLFB is allowed for the row's "Component" value. It
 * shows the popup modally, and on Ok it writes the chosen MLFB and its accessory MLFBs into a new
 * row of the Antennas list inside one core transaction. Without a popup service, it just adds an
 * empty antenna row. Derived classes supply ComponentText.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Popups;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Constants;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Core;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Helpers;
using Cyravex.Windows.Prism.Popup;
using JetBrains.Annotations;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.ViewModels.BaseViewModels
{
    public abstract class AntennaItemViewModelBase : TelecontrolListElementViewModelBase
    {
        /// <summary>
        /// Serves both as the list name bound to Antennas and as the catalog root folder id passed
        /// to CreateCatalogMetaInfos.
        /// </summary>
        private const string Antenna = "Antennas";

        private ServiceWrapper _serviceWrapper;

        [CanBeNull]
        [UserSelectionList(Antenna)]
        public ObservableUserSelectionList Antennas { get; set; }

        [CanBeNull]
        [UserSelectionBoolOption("AntennasVisibility")]
        public YesNoOptionViewModel AntennasVisibilityOption { get; set; }

        [CanBeNull]
        [UserSelectionTextOption("Component")]
        public TextOptionViewModel ComponentOption { get; set; }

        public DelegateCommand CreateAntenna { get; }

        public abstract string ComponentText { get; }

        protected AntennaItemViewModelBase(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel, ServiceWrapper serviceWrapper) : base(core, listElementModel)
        {
            CreateAntenna = new DelegateCommand(OnCreateAntennaCommandExecute);
            _serviceWrapper = serviceWrapper;
        }

        /// <summary>
        /// Passed to the catalog as its business filter. It looks up the row's component first in
        /// NetworkComponentToAntenna and only then in CommunicationProcessorsToAntenna, so a value
        /// found in both tables uses the first. An unset component, or a value in neither table,
        /// gives no items. The items kept are those whose Mlfb appears in the list found.
        /// </summary>
        private IEnumerable<CatalogItem> FilterCatalog(IEnumerable<CatalogItem> catalogItems)
        {
            var selectedOption = TelecontrolConfiguratorStructureHelper.GetAntennaItemOption(Core.Model, CompositionModel as UserSelectionConfiguratorListElement, "Component");
            if (!selectedOption.HasValue)
            {
                return Enumerable.Empty<CatalogItem>();
            }

            IEnumerable<string> antennasList;
            if (!Constants.Constants.NetworkComponentToAntenna.TryGetValue(selectedOption.Value, out antennasList))
            {
                if (Constants.Constants.CommunicationProcessorsToAntenna.TryGetValue(selectedOption.Value, out antennasList))
                {
                    var filteredCatalogs = catalogItems.Where(catalogItem => antennasList.Contains(catalogItem.Mlfb)).ToList();
                    return filteredCatalogs;
                }
                else
                {
                    return Enumerable.Empty<CatalogItem>();
                }
            }

            return catalogItems.Where(catalogItem => antennasList.Contains(catalogItem.Mlfb)).ToList();
        }

        private void OnCreateAntennaCommandExecute()
        {
            // With no popup service there is nothing to choose from, so a blank antenna row is
            // added directly, with no MLFB or accessories.
            if (_serviceWrapper.PopupService == null)
            {
                Antennas.CreateNewElement();
                return;
            }

            var catalogMetaInfos = TelecontrolHelper.CreateCatalogMetaInfos(Antenna, _serviceWrapper, FilterCatalog);

            if (catalogMetaInfos == null) return;

            var catalogPresenter = CatalogPresenterFactory.GetCatalogPresenter(catalogMetaInfos);

            var popupServiceWrapperViewModel = new PopupServiceWrapperViewModel("TelecontrolConfigurator.AntennaChooserPopup.Name", catalogPresenter);

            var popupResult = _serviceWrapper.PopupService.ShowModal<CatalogPopup>(popupServiceWrapperViewModel);
            // Any close state other than Ok leaves the model untouched, because no transaction has
            // been opened yet.
            if (popupResult.ResultState != PopupCloseStates.Ok)
            {
                return;
            }

            Core.OpenTransaction();

            var catalogItemMlfb = popupServiceWrapperViewModel.CatalogResult.FinalCatalogItem?.Mlfb;
            // The transaction is closed on this early exit as well, so it is never left open.
            if (catalogItemMlfb == null)
            {
                Core.CloseTransaction();
                return;
            }

            var newAntenna = Antennas.CreateNewElement();

            TelecontrolConfiguratorStructureHelper.GetAntennaItemAntennasMlfbOption(Core.Model, newAntenna).Value = catalogItemMlfb;

            // Accessory MLFBs are taken in the order the popup returns them, and that order
            // becomes the row order set below.
            var accessoryMlfbList = popupServiceWrapperViewModel.CatalogResult.Accessories.Select(catalogItem => catalogItem.Mlfb).ToList();

            SetAntennaAccessories(accessoryMlfbList, newAntenna);

            Core.CloseTransaction();
        }

        /// <summary>
        /// Uses the same replace-all logic as TelecontrolHelper.SetAntennaAccessories, but works on
        /// the given new antenna row through this view model's core, and it also stops when the row
        /// has no Accessories list. Old rows are removed before the new ones are added so that,
        /// after the re-read, index i is matched with accessoryMlfbList[i].
        /// </summary>
        private void SetAntennaAccessories(IReadOnlyList<string> accessoryMlfbList, UserSelectionConfiguratorListElement element)
        {
            var accessoryList = TelecontrolConfiguratorStructureHelper.GetAntennaItemAntennasAccessoriesList(Core.Model, element);

            if (accessoryList == null)
            {
                return;
            }

            var accessories = UserSelectionConfiguratorListHelper.GetOrderedChildren(Core.Model, accessoryList)
                .ToList();

            foreach (var accessory in accessories)
            {
                Core.RemoveListElement(accessory);
            }

            var mlfbList = accessoryMlfbList.ToList();

            for (var i = 0; i < mlfbList.Count; i++)
            {
                Core.AddNewListElement(accessoryList);
            }

            accessories = UserSelectionConfiguratorListHelper.GetOrderedChildren(Core.Model, accessoryList)
                .ToList();

            for (var i = 0; i < mlfbList.Count; i++)
            {
                TelecontrolConfiguratorStructureHelper.GetAntennaAccessoryMlfbOption(Core.Model, accessories[i]).Value =
                    accessoryMlfbList[i];
            }
        }
    }
}
