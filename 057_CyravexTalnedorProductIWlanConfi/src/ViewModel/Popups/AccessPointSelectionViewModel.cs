/*
 * Exposes the access point selection composition to the view. Each attributed property carries the
 * name of one model option. On top of them, the class adds a technical-compare command and two
 * derived flags. The command hands the offered access points to Core.RequestTechnicalCompare, with
 * ArticleSelectedAction as the callback that writes a picked article back into
 * PossibleAccessPointsOption. When an option changes, OnOptionChanged lets the base react first.
 * It then makes the view re-query the command's enabled state and AccessorySpyItemVisible, since
 * neither has a setter that would announce a change itself.
 */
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
    /// <summary>
    /// Device plug, key plug, montage kit and the SFP port options use the same DeviceAccessories
    /// names as the client and device accessory view models, so changing one of those constants
    /// affects all three popups.
    /// </summary>
    public class AccessPointSelectionViewModel : IwlanCompositionViewModel
    {
        public AccessPointSelectionViewModel(IUserSelectionConfiguratorCore core,
            UserSelectionConfiguratorComposition compositionModel, ServiceWrapper serviceWrapper,
            bool calculateResultOnTheFly = true)
            : base(core, compositionModel, serviceWrapper, calculateResultOnTheFly)
        {
            // The command is enabled only when PossibleAccessPointsOption offers at least one
            // value, so an empty list keeps it disabled. Both lambdas read the option only when
            // they run or are queried, so the property has to be assigned by then and not during
            // construction.
            ShowTechnicalCompareCommand = new DelegateCommand(() =>
            {
                // Passes the complete offered list, not only the current selection, and hands over
                // ArticleSelectedAction as the callback for the picked article.
                Core.RequestTechnicalCompare(PossibleAccessPointsOption.AvailableValues,
                    ArticleSelectedAction);
            }, () => PossibleAccessPointsOption.AvailableValues.Any());
        }

        /// <summary>
        /// True only when PossibleAccessPointsOption is both visible and holds a value. For
        /// example, a visible option with no value gives false, and so does a hidden option that
        /// has a value. Because the value is computed, OnOptionChanged announces it.
        /// </summary>
        public bool AccessorySpyItemVisible
        {
            get
            {
                if (!PossibleAccessPointsOption.Visible || !PossibleAccessPointsOption.HasValue)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Depends only on the configurator type read from Core.Model: it is true for
        /// IwlanSystemConfigurator and false for every other type.
        /// </summary>
        public bool ShowScrollSpy
        {
            get
            {
                return IwlanCalculationHelper.GetConfiguratorType(Core.Model) == IwlanConfigurators.IwlanSystemConfigurator;
            }
        }

        /// <summary>
        /// The first attribute argument names the model option through IwlanStructureNames and the
        /// second picks its display type. Nothing in this class assigns these auto-properties, so
        /// they are filled from outside.
        /// </summary>
        [UserSelectionTextOption(IwlanStructureNames.AccessPointSelectorComposition.CableType, OptionStringDisplayTypes.TechnicalDataCollectionParentUi, isvisible: false)]
        public TextOptionViewModel CableTypeOption
        {
            get; set;
        }

        /// <summary>
        /// Bool options become YesNoOptionViewModel properties and carry only the option name, with
        /// no display type or visibility flag.
        /// </summary>
        [UserSelectionBoolOption(IwlanStructureNames.AccessPointSelectorComposition.CentralManagementShouldBeRedundant)]
        public YesNoOptionViewModel CentralManagementShouldBeRedundantOption
        {
            get; set;
        }

        [UserSelectionTextOption(IwlanStructureNames.DeviceAccessories.DevicePlug, OptionStringDisplayTypes.DetailsText, isvisible: false)]
        public TextOptionViewModel DevicePlugOption
        {
            get; set;
        }

        [UserSelectionTextOption(IwlanStructureNames.Globals.InfoText, OptionStringDisplayTypes.InfoAction, isvisible: false)]
        public TextOptionViewModel InfoTextOption
        {
            get; set;
        }

        [UserSelectionBoolOption(IwlanStructureNames.AccessPointSelectorComposition.InternalAntenna)]
        public YesNoOptionViewModel InternalAntennaOption
        {
            get; set;
        }

        /// <summary>
        /// The three RCoaxInternalText options (FromAp, FromBushing, FromLp) are separate options,
        /// and all of them are shown as InfoAction.
        /// </summary>
        [UserSelectionTextOption(IwlanStructureNames.AccessPointSelectorComposition.RCoax.RCoaxInternalTextFromAp, OptionStringDisplayTypes.InfoAction, false)]
        public TextOptionViewModel InternalRcoaxTextFromApOption
        {
            get; set;
        }

        [UserSelectionTextOption(IwlanStructureNames.AccessPointSelectorComposition.RCoax.RCoaxInternalTextFromBushing, OptionStringDisplayTypes.InfoAction, false)]
        public TextOptionViewModel InternalRcoaxTextFromBushingOption
        {
            get; set;
        }

        [UserSelectionTextOption(IwlanStructureNames.AccessPointSelectorComposition.RCoax.RCoaxInternalTextFromLp, OptionStringDisplayTypes.InfoAction, false)]
        public TextOptionViewModel InternalRcoaxTextFromLpOption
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

        [UserSelectionBoolOption(IwlanStructureNames.AccessPointSelectorComposition.NeedCentralManagementForAp)]
        public YesNoOptionViewModel NeedCentralManagementForApOption
        {
            get; set;
        }

        [UserSelectionBoolOption(IwlanStructureNames.AccessPointSelectorComposition.ConformalCoating)]
        public YesNoOptionViewModel NeedConformalCoating
        {
            get; set;
        }
        [UserSelectionBoolOption(IwlanStructureNames.AccessPointSelectorComposition.NeedEec)]
        public YesNoOptionViewModel NeedEecOption
        {
            get; set;
        }

        /// <summary>
        /// Integer options use NumberOptionViewModel with ComboBoxOptional display, as
        /// RCoaxClipDistance, RCoaxLength and RCoaxStrippingToolsCount below also do.
        /// </summary>
        [UserSelectionIntegerOption(IwlanStructureNames.AccessPointSelectorComposition.NoRCoaxCountAp, NumberOptionDisplayTypes.ComboBoxOptional)]
        public NumberOptionViewModel NoRCoaxCountApOption
        {
            get; set;
        }

        [UserSelectionTextOption(IwlanStructureNames.AccessPointSelectorComposition.Placement, OptionStringDisplayTypes.TechnicalDataCollectionParentUi, isvisible: false)]
        public TextOptionViewModel PlacementOption
        {
            get; set;
        }

        /// <summary>
        /// This option drives the class's own logic. Its AvailableValues feed the compare command,
        /// its Visible and HasValue decide AccessorySpyItemVisible, and ArticleSelectedAction
        /// writes into its SelectedValue.
        /// </summary>
        [UserSelectionTextOption(IwlanStructureNames.AccessPointSelectorComposition.AccessPoint, OptionStringDisplayTypes.Info, isvisible: false)]
        public TextOptionViewModel PossibleAccessPointsOption
        {
            get; set;
        }

        /// <summary>
        /// Like the other RCoax cable length options through RCoaxSsdLpCableLength below, this uses
        /// TechnicalDataCollectionParentUi with isvisible: false.
        /// </summary>
        [UserSelectionTextOption(IwlanStructureNames.AccessPointSelectorComposition.RCoax.RCoaxApAntennaCableLength, OptionStringDisplayTypes.TechnicalDataCollectionParentUi, isvisible: false)]
        public TextOptionViewModel RCoaxApAntennaCableLengthOption
        {
            get; set;
        }

        [UserSelectionTextOption(IwlanStructureNames.AccessPointSelectorComposition.RCoax.RCoaxApBushingCableLength, OptionStringDisplayTypes.TechnicalDataCollectionParentUi, isvisible: false)]
        public TextOptionViewModel RCoaxApBushingCableLengthOption
        {
            get; set;
        }

        [UserSelectionTextOption(IwlanStructureNames.AccessPointSelectorComposition.RCoax.RCoaxApLpCableLength, OptionStringDisplayTypes.TechnicalDataCollectionParentUi, isvisible: false)]
        public TextOptionViewModel RCoaxApLpCableLengthOption
        {
            get; set;
        }

        [UserSelectionTextOption(IwlanStructureNames.AccessPointSelectorComposition.RCoax.RCoaxBushingAntennaCableLength, OptionStringDisplayTypes.TechnicalDataCollectionParentUi, isvisible: false)]
        public TextOptionViewModel RCoaxBushingAntennaCableLengthOption
        {
            get; set;
        }

        /// <summary>
        /// RCoax bool options such as this one are plain yes/no options with the same attribute
        /// shape as the non-RCoax ones above.
        /// </summary>
        [UserSelectionBoolOption(IwlanStructureNames.AccessPointSelectorComposition.RCoax.RCoaxCabinetBushing)]
        public YesNoOptionViewModel RCoaxCabinetBushingOption
        {
            get; set;
        }

        [UserSelectionIntegerOption(IwlanStructureNames.AccessPointSelectorComposition.RCoax.RCoaxClipDistance, NumberOptionDisplayTypes.ComboBoxOptional)]
        public NumberOptionViewModel RCoaxClipDistanceOption
        {
            get; set;
        }

        [UserSelectionTextOption(IwlanStructureNames.AccessPointSelectorComposition.RCoax.RCoaxCountApText, OptionStringDisplayTypes.InfoAction, isvisible: false)]
        public TextOptionViewModel RCoaxCountApTextOption
        {
            get; set;
        }

        [UserSelectionTextOption(IwlanStructureNames.AccessPointSelectorComposition.RCoax.RCoaxFrequency, OptionStringDisplayTypes.TechnicalDataCollectionParentUi, isvisible: false)]
        public TextOptionViewModel RCoaxFrequencyOption
        {
            get; set;
        }

        [UserSelectionTextOption(IwlanStructureNames.AccessPointSelectorComposition.RCoax.RCoaxInjectPosition, OptionStringDisplayTypes.TechnicalDataCollectionParentUi, isvisible: false)]
        public TextOptionViewModel RCoaxInjectPositionOption
        {
            get; set;
        }

        [UserSelectionBoolOption(IwlanStructureNames.AccessPointSelectorComposition.RCoax.RCoaxIsPlacedOutside)]
        public YesNoOptionViewModel RCoaxIsPlacedOutsideOption
        {
            get; set;
        }

        [UserSelectionIntegerOption(IwlanStructureNames.AccessPointSelectorComposition.RCoax.RCoaxLength, NumberOptionDisplayTypes.ComboBoxOptional)]
        public NumberOptionViewModel RCoaxLengthOption
        {
            get; set;
        }

        [UserSelectionTextOption(IwlanStructureNames.AccessPointSelectorComposition.RCoax.RCoaxLpAntennaCableLength, OptionStringDisplayTypes.TechnicalDataCollectionParentUi, isvisible: false)]
        public TextOptionViewModel RCoaxLpAntennaCableLengthOption
        {
            get; set;
        }

        [UserSelectionTextOption(IwlanStructureNames.AccessPointSelectorComposition.RCoax.RCoaxPowerSplitterInformation, OptionStringDisplayTypes.InfoAction, false)]
        public TextOptionViewModel RCoaxPowerSplitterInformationOption
        {
            get; set;
        }

        [UserSelectionBoolOption(IwlanStructureNames.AccessPointSelectorComposition.RCoax.RCoaxRecommendedClipsOption)]
        public YesNoOptionViewModel RCoaxRecommendedClipsOption
        {
            get; set;
        }

        [UserSelectionTextOption(IwlanStructureNames.AccessPointSelectorComposition.RCoax.RCoaxSplitterCableLength, OptionStringDisplayTypes.TechnicalDataCollectionParentUi, isvisible: false)]
        public TextOptionViewModel RCoaxSplitterCableLengthOption
        {
            get; set;
        }

        [UserSelectionTextOption(IwlanStructureNames.AccessPointSelectorComposition.RCoax.RCoaxSsdLpCableLength, OptionStringDisplayTypes.TechnicalDataCollectionParentUi, isvisible: false)]
        public TextOptionViewModel RCoaxSsdLpCableLengthOption
        {
            get; set;
        }

        [UserSelectionIntegerOption(IwlanStructureNames.AccessPointSelectorComposition.RCoax.RCoaxStrippingToolsCount, NumberOptionDisplayTypes.ComboBoxOptional)]
        public NumberOptionViewModel RCoaxStrippingToolsCountOption
        {
            get; set;
        }

        [UserSelectionBoolOption(IwlanStructureNames.AccessPointSelectorComposition.RCoax.RCoaxUseSpacer)]
        public YesNoOptionViewModel RCoaxUseSpacerOption
        {
            get; set;
        }

        [UserSelectionBoolOption(IwlanStructureNames.AccessPointSelectorComposition.Redundancy)]
        public YesNoOptionViewModel RedundancyOption
        {
            get; set;
        }

        /// <summary>
        /// This option is bound by the literal name "Error", not by an IwlanStructureNames constant,
        /// so the binding breaks if the model uses a different name.
        /// </summary>
        [UserSelectionBoolOption("Error")]
        public YesNoOptionViewModel RequiredOptionsErrorOption
        {
            get; set;
        }


        [UserSelectionTextOption(IwlanStructureNames.DeviceAccessories.SfpPortFirst, OptionStringDisplayTypes.Info, isvisible: false)]
        public TextOptionViewModel SfpPortFirstOption
        {
            get; set;
        }

        [UserSelectionTextOption(IwlanStructureNames.DeviceAccessories.SfpPortsCount, OptionStringDisplayTypes.DetailsText, isvisible: false)]
        public TextOptionViewModel SfpPortsCountOption
        {
            get; set;
        }

        [UserSelectionTextOption(IwlanStructureNames.DeviceAccessories.SfpPortSecond, OptionStringDisplayTypes.Info, isvisible: false)]
        public TextOptionViewModel SfpPortSecondOption
        {
            get; set;
        }

        /// <summary>
        /// Comes from the Internal subgroup of the access point names, unlike the other RCoax
        /// options, which sit directly under RCoax.
        /// </summary>
        [UserSelectionBoolOption(IwlanStructureNames.AccessPointSelectorComposition.Internal.ShowRCoaxMontage)]
        public YesNoOptionViewModel ShowRCoaxMontageOption
        {
            get; set;
        }

        /// <summary>
        /// Get-only and assigned once in the constructor. In the shown code its enabled state is
        /// refreshed only through the RaiseCanExecuteChanged call in OnOptionChanged.
        /// </summary>
        public DelegateCommand ShowTechnicalCompareCommand { get; }

        /// <summary>
        /// Shown as InfoAction like the other warning and info texts of this composition.
        /// </summary>
        [UserSelectionTextOption(IwlanStructureNames.AccessPointSelectorComposition.WarningSegmentLength,OptionStringDisplayTypes.InfoAction, false)]
        public TextOptionViewModel WarningSegmentLengthOption
        {
            get; set;
        }


        /// <summary>
        /// Callback for the technical compare. A null or empty article string leaves the current
        /// selection untouched, and any other string becomes the SelectedValue of
        /// PossibleAccessPointsOption. It does not check here whether that string is among
        /// AvailableValues.
        /// </summary>
        private void ArticleSelectedAction(string selectedMlfb)
        {
            if (!string.IsNullOrEmpty(selectedMlfb))
            {
                PossibleAccessPointsOption.SelectedValue = selectedMlfb;
            }
        }

        protected override void OnOptionChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The base handler runs first, so the refreshes below see whatever state it has
            // updated.
            base.OnOptionChanged(sender, e);
            // DelegateCommand does not watch AvailableValues. Without this call the compare
            // command would keep its old enabled state after the offered list changes, for example
            // staying disabled after the list goes from zero to three access points.
            ShowTechnicalCompareCommand.RaiseCanExecuteChanged();
            // AccessorySpyItemVisible has no backing field, so this notification is how bound
            // views learn that the option's Visible or HasValue has changed.
            RaisePropertyChanged(() => AccessorySpyItemVisible);
        }
    }
}
