/*
 * Exposes the client selection composition to the view in the same way as the access point popup,
 * with ClientDeviceOption in the central role. Its offered values feed the technical-compare
 * command, the compare callback writes the chosen article into it, and its visibility and value
 * decide AccessorySpyItemVisible. In addition, OnOptionChanged copies each client choice that has
 * a value into the device option of the client composition in Core.Model, so the model's device
 * input follows the selection made here.
 */
using System;
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator;
using Cyravex.Talnedor.Product.IWlanConfigurator.Properties;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel.Popups
{
    public class ClientSelectionViewModel : IwlanCompositionViewModel
    {
        public ClientSelectionViewModel(IUserSelectionConfiguratorCore core,
            UserSelectionConfiguratorComposition compositionModel, ServiceWrapper serviceWrapper,
            bool calculateResultOnTheFly = true)
            : base(core, compositionModel, serviceWrapper, calculateResultOnTheFly)
        {
            // Enabled only when ClientDeviceOption offers at least one value. The lambdas read the
            // option only when they run or are queried, not during construction.
            ShowTechnicalCompareCommand = new DelegateCommand(() =>
            {
                Core.RequestTechnicalCompare(ClientDeviceOption.AvailableValues,
                    ArticleSelectedAction);
            }, () => ClientDeviceOption.AvailableValues.Any());
        }

        /// <summary>
        /// True only when ClientDeviceOption is visible and has a value; a hidden option, or one
        /// without a value, gives false.
        /// </summary>
        public bool AccessorySpyItemVisible
        {
            get
            {
                if (!ClientDeviceOption.Visible || !ClientDeviceOption.HasValue)
                {
                    return false;
                }
                return true;
            }
        }

        public bool ShowScrollSpy
        {
            get
            {
                return IwlanCalculationHelper.GetConfiguratorType(Core.Model) == IwlanConfigurators.IwlanSystemConfigurator;
            }
        }

        [UserSelectionTextOption(IwlanStructureNames.ClientSelectorComposition.CableType, OptionStringDisplayTypes.TechnicalDataCollectionParentUi,isvisible:false)]
        public TextOptionViewModel CableTypeOption
        {
            get; set;
        }

        [UserSelectionTextOption(IwlanStructureNames.ClientSelectorComposition.Client, OptionStringDisplayTypes.Info,isvisible:false)]
        public TextOptionViewModel ClientDeviceOption
        {
            get; set;
        }

        /// <summary>
        /// Count comes from the Globals names rather than ClientSelectorComposition, and it is
        /// offered as an optional combo box.
        /// </summary>
        [UserSelectionIntegerOption(IwlanStructureNames.Globals.Count, NumberOptionDisplayTypes.ComboBoxOptional)]
        public NumberOptionViewModel CountOption
        {
            get; set;
        }

        [UserSelectionTextOption(IwlanStructureNames.DeviceAccessories.DevicePlug, OptionStringDisplayTypes.DetailsText,isvisible:false)]
        public TextOptionViewModel DevicePlugOption
        {
            get; set;
        }

        [UserSelectionTextOption(IwlanStructureNames.Globals.InfoText,OptionStringDisplayTypes.InfoAction,isvisible:false)]
        public TextOptionViewModel InfoTextOption
        {
            get; set;
        }

        [UserSelectionBoolOption(IwlanStructureNames.ClientSelectorComposition.InternalAntenna)]
        public YesNoOptionViewModel InternalAntennaOption
        {
            get; set;
        }
        
        [UserSelectionTextOption(IwlanStructureNames.DeviceAccessories.KeyPlug, OptionStringDisplayTypes.Info, isvisible: false)]
        public TextOptionViewModel KeyPlugOption
        {
            get; set;
        }

        [UserSelectionTextOption(IwlanStructureNames.DeviceAccessories.MontageKit, OptionStringDisplayTypes.Info, isvisible: false)]
        public TextOptionViewModel MontageKitOption
        {
            get; set;
        }

        [UserSelectionTextOption(IwlanStructureNames.ClientSelectorComposition.Placement, OptionStringDisplayTypes.TechnicalDataCollectionParentUi, isvisible: false)]
        public TextOptionViewModel PlacementOption
        {
            get; set;
        }

        [UserSelectionTextOption(IwlanStructureNames.DeviceAccessories.SfpPortFirst, OptionStringDisplayTypes.Info, isvisible: false)]
        public TextOptionViewModel SfpPortFirstOption
        {
            get; set;
        }

        /// <summary>
        /// Unlike the access point and accessory view models, this view model shows SfpPortsCount
        /// as TechnicalDataCollectionParentUi rather than DetailsText.
        /// </summary>
        [UserSelectionTextOption(IwlanStructureNames.DeviceAccessories.SfpPortsCount, OptionStringDisplayTypes.TechnicalDataCollectionParentUi,isvisible:false)]
        public TextOptionViewModel SfpPortsCountOption
        {
            get; set;
        }

        [UserSelectionTextOption(IwlanStructureNames.DeviceAccessories.SfpPortSecond, OptionStringDisplayTypes.Info, isvisible: false)]
        public TextOptionViewModel SfpPortSecondOption
        {
            get; set;
        }

        public DelegateCommand ShowTechnicalCompareCommand { get; }

        /// <summary>
        /// A null or empty article leaves ClientDeviceOption unchanged. Any other string becomes
        /// its SelectedValue, which in turn reaches OnOptionChanged through the option's change
        /// event handled by the base.
        /// </summary>
        private void ArticleSelectedAction(string selectedMlfb)
        {
            if (!string.IsNullOrEmpty(selectedMlfb))
            {
                ClientDeviceOption.SelectedValue = selectedMlfb;
            }
        }

        protected override void OnOptionChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnOptionChanged(sender, e);
            // Senders that are not text options give null here. The ?. below then yields null, the
            // name comparison fails and the copy step is skipped.
            TextOptionViewModel model = sender as TextOptionViewModel;
            // String == compares ordinally, so only an option whose name matches the Client
            // constant exactly triggers the copy.
            if (IwlanStructureNames.ClientSelectorComposition.Client == model?.Option.Name)
            {
                // When the client option has no value, the device input keeps its previous value,
                // because nothing here clears it.
                if (model.HasValue)
                {

                    // The composition and its device option are looked up again from Core.Model on
                    // every change rather than cached.
                    UserSelectionConfiguratorComposition clientSelection = IwlanStructureHelper.GetClientComposition(Core.Model);
                    UserSelectionConfiguratorOptionalValue<string> deviceInput = IwlanStructureHelper.GetDeviceOption(Core.Model, clientSelection);
                    deviceInput.Value = model.SelectedValue;
                }
            }

            // Runs for every option change, including changes from options other than the client,
            // and after the copy above.
            ShowTechnicalCompareCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(() => AccessorySpyItemVisible);
        }
    }
}
