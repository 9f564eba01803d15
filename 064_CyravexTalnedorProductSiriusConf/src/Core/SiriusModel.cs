/*
 * Lets the user edit a device configuration through modal chooser popups, and writes each
 * confirmed choice into the slots and lists of the core's model inside one transaction. Each Add
 * or Edit method follows the same path: build a chooser view model, refresh it, show it with
 * ShowModal, apply the chosen article through Plug or PlugAccessory, then reset the view model.
 * The _editing flag is shared by these methods and makes a second request return at once while a
 * chooser is open. SelectAccessoryGroup stores the group that EditSlot later needs for devices
 * with slot selection.
 */
#region

using System;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Text;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.Views;
using Cyravex.Windows.Prism.Popup;
using Cyravex.ServiceLocation;
using Helper = Cyravex.Talnedor.Product.SiriusConfigurator.Core;

#endregion

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Core
{
    public class SiriusModel
    {
        #region Fields

        /// <summary>
        /// Holds the group last passed to SelectAccessoryGroup. EditSlot filters its chooser by
        /// this group's id and returns without opening anything when the device uses slot selection
        /// and no group id is set.
        /// </summary>
        private SelectableAccessoryGroupViewModel _currentAccessoryGroup;
        /// <summary>
        /// Set on entry to each Add or Edit method and cleared at its end, so a repeated command
        /// while a chooser is open is ignored.
        /// </summary>
        private bool _editing;
        /// <summary>
        /// Both services come from the global locator when the field is initialized, so the locator
        /// must be configured before any SiriusModel is constructed.
        /// </summary>
        private readonly IInfoWaitingPopUpService _infoWaitingPopUpService = ServiceLocator.Current.GetInstance<IInfoWaitingPopUpService>();
        private readonly ITextProvider<string> _textProvider     = ServiceLocator.Current.GetInstance<ITextProvider<string>>();
        #endregion Fields

        #region Constructors and Destructors

        public SiriusModel(IConfigurationWizardService configurationWizardService, IBaseProductService productService, IPopupService popupService)
        {
            ConfigurationWizardService = configurationWizardService;
            ProductService = productService;
            PopupService = popupService;
        }

        #endregion Constructors and Destructors

        #region Public Properties

        public event Action<SelectableAccessoryGroupViewModel> AccessoryGroupSelected;

        public event Action<UserSelectionConfiguratorComposition> SlotSelected;

        public IConfigurationWizardService ConfigurationWizardService { get; }

        public IPopupService PopupService { get; }

        public IBaseProductService ProductService { get; }

        #endregion Public Properties

        #region Public Methods and Operators

        /// <summary>
        /// Opens the accessory chooser restricted to the given group, with no target slot. A
        /// waiting popup covers the synchronous Refresh while candidates load.
        /// </summary>
        public void AddAccessoryFromGroup(IUserSelectionConfiguratorCore core, AccessoryGroupViewModel accessoryGroup)
        {
            if (_editing)
                return;

            _editing = true;

            StartWaiting();
            var viewModel = new ChooseAccessoryViewModel(core, ConfigurationWizardService, ProductService, null, PopupService, accessoryGroup.AccessoryGroupId);
            viewModel.Refresh();
            StopWaiting();

            var result = PopupService.ShowModal<ChooseModuleView>(viewModel);
            // Only a confirmed result is applied; Cancelled and Closed both discard the choice.
            if (result.ResultState != PopupCloseStates.Cancelled && result.ResultState != PopupCloseStates.Closed)
            {
                // The transaction brackets every write PlugAccessory makes, so they are committed
                // as one step.
                core.OpenTransaction();

                PlugAccessory(core, viewModel.MainArticleData);

                core.CloseTransaction();
            }

            // Reset runs whether or not the choice was applied.
            viewModel.Reset();
            _editing = false;
        }

        /// <summary>
        /// On confirmation, appends a new element to the loose accessories list and stores the
        /// chosen article's Mlfb in that element's option.
        /// </summary>
        public void AddLooseAccessory(IUserSelectionConfiguratorCore core)
        {
            if (_editing)
                return;

            _editing = true;
            StartWaiting();
            var viewModel = new ChooseLooseAccessoryViewModel(core, ConfigurationWizardService, ProductService, PopupService);
            viewModel.Refresh();
            StopWaiting();


            var result = PopupService.ShowModal<ChooseModuleView>(viewModel);
            if (result.ResultState != PopupCloseStates.Cancelled && result.ResultState != PopupCloseStates.Closed)
            {
                core.OpenTransaction();

                var list = Helper.StructureHelper.GetLooseAccessoriesList(core.Model);
                var listElement = core.AddNewListElement(list);

                Helper.StructureHelper.GetLooseAccessoryMlfbOption(core.Model, listElement).Value = viewModel.MainArticleData.Mlfb;

                core.CloseTransaction();

                viewModel.Reset();
            }

            viewModel.Reset();
            _editing = false;
        }

        /// <summary>
        /// Loose accessories can be added only after a main module MLFB has been set.
        /// </summary>
        public bool CanAddLooseAccessory(IUserSelectionConfiguratorCore core)
        {
            return Helper.StructureHelper.GetMainModuleMlfbOption(core.Model).HasValue;
        }

        /// <summary>
        /// Plugs the chosen article into the main module slot. If the chooser also returned
        /// AccessoryData, that article goes into an accessory slot in the same transaction. No
        /// waiting popup is shown here because RefreshAsync is used.
        /// </summary>
        private void EditMainModule(IUserSelectionConfiguratorCore core)
        {
            if (_editing)
                return;

            _editing = true;
            var viewModel = new ChooseMainModuleViewModel(core, ConfigurationWizardService, ProductService, PopupService);
            viewModel.RefreshAsync();

            var result = PopupService.ShowModal<ChooseModuleView>(viewModel);
            if (result.ResultState != PopupCloseStates.Cancelled && result.ResultState != PopupCloseStates.Closed)
            {
                core.OpenTransaction();

                var targetSlot = Helper.StructureHelper.GetMainModuleSlot(core.Model);
                Plug(core, targetSlot, viewModel.MainArticleData);

                if (viewModel.AccessoryData != null)
                    PlugAccessory(core, viewModel.AccessoryData);

                core.CloseTransaction();
            }

            viewModel.ResetAsync();
            _editing = false;
        }
        /// <summary>
        /// The main module slot is handed to EditMainModule before the _editing check, because that
        /// method has its own guard. When the chooser returns no TargetSlot after confirmation, the
        /// article is placed in an accessory slot through PlugAccessory.
        /// </summary>
        public void EditSlot(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition targetSlot)
        {
            var mainSlot = Helper.StructureHelper.GetMainModuleSlot(core.Model);
            if (targetSlot == mainSlot)
            {
                EditMainModule(core);
                return;
            }

            if (IsDeviceWithSlotSelection(core.GetCurrentDevice()) && _currentAccessoryGroup?.AccessoryGroupId == null)
                return;

            if (_editing)
                return;

            _editing = true;
            var viewModel = new ChooseAccessoryViewModel(core, ConfigurationWizardService, ProductService, targetSlot, PopupService, _currentAccessoryGroup?.AccessoryGroupId);
            viewModel.RefreshAsync();

            var result = PopupService.ShowModal<ChooseModuleView>(viewModel);
            if (result.ResultState != PopupCloseStates.Cancelled && result.ResultState != PopupCloseStates.Closed)
            {
                core.OpenTransaction();

                ArticleSelectionData article = viewModel.MainArticleData;

                if (null != viewModel.TargetSlot)
                    Plug(core, viewModel.TargetSlot, article);
                else
                    PlugAccessory(core, article);

                core.CloseTransaction();
            }

            viewModel.ResetAsync();
            _editing = false;
        }

        /// <summary>
        /// Picks the same slot PlugAccessory would, without writing anything. Example:
        /// accessory.Slots is ["A","B"], A is occupied and B is empty, so the result is B. If both
        /// are occupied, the result is A, the slot named first in the list. First throws
        /// InvalidOperationException when accessory.Slots is empty or no slot has that name.
        /// </summary>
        public UserSelectionConfiguratorComposition GetAccessorySlot(IUserSelectionConfiguratorCore core, ArticleSelectionData accessory)
        {
            if (accessory == null)
                return null;

            var slots = Helper.StructureHelper.GetAccessorySlots(core.Model).ToList();

            var allowedSlot = slots.FirstOrDefault(slot => IsAllowed(core, accessory, slot));
            if (null != allowedSlot)
                return allowedSlot;

            return slots.First(s => Helper.StructureHelper.GetSlotName(core.Model, s) == accessory.Slots.First());
        }

        /// <summary>
        /// A slot qualifies only if it has no MLFB yet and its name appears in the article's
        /// allowed slot list.
        /// </summary>
        private static bool IsAllowed(IUserSelectionConfiguratorCore core, ArticleSelectionData accessory, UserSelectionConfiguratorComposition slot)
        {
            var mlfbOption = Helper.StructureHelper.GetMlfbOption(core.Model, slot);
            var slotName = Helper.StructureHelper.GetSlotName(core.Model, slot);
            return !mlfbOption.HasValue && accessory.Slots.Contains(slotName);
        }

        /// <summary>
        /// Uses exact, case-sensitive comparison against three device type ids. Any other id
        /// returns false.
        /// </summary>
        public bool IsDeviceWithSlotSelection(Device device)
        {
            var deviceType = device.DeviceTypeId;
            return deviceType == "Contactor" || deviceType == "MotorStarterProtector" || deviceType == "LoadFeeder";
        }

        /// <summary>
        /// If the given slot's name is not allowed for the article, that slot's MLFB is cleared and
        /// the article moves to the first slot among all slots whose name is allowed. First throws
        /// when there is none. Graph path values and MLFB are then written to the resulting slot,
        /// and SlotSelected is raised only when the article has an Mlfb.
        /// </summary>
        public void Plug(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition slot, ArticleSelectionData article)
        {
            var targetSlot = slot;
            if (!article.Slots.Contains(Helper.StructureHelper.GetSlotNameOption(core.Model, slot).Value))
            {
                Unplug(core, targetSlot);
                targetSlot = Helper.StructureHelper.GetAllSlots(core.Model).First(s => article.Slots.Contains(Helper.StructureHelper.GetSlotName(core.Model, s)));
            }

            Helper.StructureHelper.GetGraphPathValuesOption(core.Model, targetSlot).Value = article.GraphPathValues;
            Helper.StructureHelper.GetMlfbOption(core.Model, targetSlot).Value = article.Mlfb;
            if(article.Mlfb != null)
                SelectSlot(targetSlot);
        }

        /// <summary>
        /// First tries an empty allowed accessory slot. Otherwise it falls back to the slot named
        /// by the article's first listed slot, and Plug overwrites that slot's contents.
        /// </summary>
        private void PlugAccessory(IUserSelectionConfiguratorCore core, ArticleSelectionData accessory)
        {
            var slots = Helper.StructureHelper.GetAccessorySlots(core.Model).ToList();

            var allowedSlot = slots.FirstOrDefault(slot => IsAllowed(core, accessory, slot));
            if (null != allowedSlot)
            {
                Plug(core, allowedSlot, accessory);
                return;
            }

            Plug(core, slots.First(s => Helper.StructureHelper.GetSlotName(core.Model, s) == accessory.Slots.First()), accessory);
        }

        /// <summary>
        /// The group is kept for later EditSlot calls before listeners are notified.
        /// </summary>
        public void SelectAccessoryGroup(SelectableAccessoryGroupViewModel accessoryGroup)
        {
            _currentAccessoryGroup = accessoryGroup;
            AccessoryGroupSelected?.Invoke(accessoryGroup);
        }
        public void SelectSlot(UserSelectionConfiguratorComposition slot)
        {
            SlotSelected?.Invoke(slot);
        }

        /// <summary>
        /// Paired with StopWaiting around the synchronous Refresh calls in the two Add methods.
        /// </summary>
        private void StartWaiting()
        {
            _infoWaitingPopUpService.StartWaitingPopUp(100000, "Sirius_Loading_Title", "Sirius_Loading_Text", _textProvider);
        }

        private void StopWaiting()
        {
            _infoWaitingPopUpService.StopWaitingPopUp();
        }

        /// <summary>
        /// Does nothing on an empty slot. Only the MLFB option is cleared; other slot options keep
        /// their values.
        /// </summary>
        public void Unplug(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition slot)
        {
            var option = Helper.StructureHelper.GetMlfbOption(core.Model, slot);
            if (!option.HasValue)
                return;

            option.ClearValue();
        }

        #endregion Public Methods and Operators
    }
}
