/*
 * Shows only the device accessory options of a composition: controller redundancy, plus the device
 * plug, key plug, montage kit and SFP port options that the access point and client popups declare
 * under the same DeviceAccessories names. It has no compare command and no OnOptionChanged
 * override, so option changes are handled by the base alone.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator;
using Cyravex.Talnedor.Product.IWlanConfigurator.Properties;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Mvvm;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel.Popups
{
    public class DeviceAccesssorySelectionViewModel : IwlanCompositionViewModel
    {
        public DeviceAccesssorySelectionViewModel(IUserSelectionConfiguratorCore core,
            UserSelectionConfiguratorComposition compositionModel, ServiceWrapper serviceWrapper,
            bool calculateResultOnTheFly = true)
            : base(core, compositionModel, serviceWrapper, calculateResultOnTheFly)
        {
            // Set after the base constructor has run, so this value wins over any value the base
            // constructor set.
            ShowDescription = true;
        }

        /// <summary>
        /// Always true. Unlike the other popups, this flag does not depend on any option's state,
        /// so it needs no change notification.
        /// </summary>
        public bool AccessorySpyItemVisible
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The only bool option here, with no display type or visibility flag.
        /// </summary>
        [UserSelectionBoolOption(IwlanStructureNames.DeviceAccessories.ControllerRedundant)]
        public YesNoOptionViewModel ControllerRedundantOption
        {
            get; set;
        }

        [UserSelectionTextOption(IwlanStructureNames.DeviceAccessories.DevicePlug, OptionStringDisplayTypes.DetailsText, isvisible: false)]
        public TextOptionViewModel DevicePlugOption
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

        [UserSelectionTextOption(IwlanStructureNames.DeviceAccessories.SfpPortFirst, OptionStringDisplayTypes.Info, isvisible: false)]
        public TextOptionViewModel SfpPortFirstOption
        {
            get; set;
        }

        [UserSelectionTextOption(IwlanStructureNames.DeviceAccessories.SfpPortsCount, OptionStringDisplayTypes.DetailsText,isvisible:false)]
        public TextOptionViewModel SfpPortsCountOption
        {
            get; set;
        }

        [UserSelectionTextOption(IwlanStructureNames.DeviceAccessories.SfpPortSecond, OptionStringDisplayTypes.Info, isvisible: false)]
        public TextOptionViewModel SfpPortSecondOption
        {
            get; set;
        }
    }
}
