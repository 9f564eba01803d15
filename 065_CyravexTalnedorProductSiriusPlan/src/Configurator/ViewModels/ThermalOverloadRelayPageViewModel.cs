/*
 * Sets up the thermal overload relay page with a fixed description string and an icon. Its Filter
 * returns its input unchanged, so OriginalOptions on this page hands out the chooser's own Options
 * collection and not a copy. Any changes made through that collection therefore reach the chooser
 * itself.
 */
using System.Collections.ObjectModel;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Configurator.ViewModels
{
    public class ThermalOverloadRelayPageViewModel : SiriusConfiguratorFilterOptionViewModel
    {
        #region Constructors

        public ThermalOverloadRelayPageViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition pageModel, ChooseMainModuleViewModel chooserMainModuleViewModel) 
            : base(core, pageModel, chooserMainModuleViewModel)
        {
        }
        #endregion

        #region Public Properties
        public override string Description => "SiriusPlantConfigurator.Page.ThermalOverloadRelayPage.Description";

        public override string IconPath => "pack://application:,,,/Talnedor.Product.SiriusPlantConfigurator;component/Configurator/Views/Icons/ThermalOverloadRelay.png";

        #endregion

        #region Protected Methods
        /// <summary>
        /// Returns the same instance it is given. Code that edits the result edits the chooser's
        /// collection; the motor circuit breaker page returns a new collection instead.
        /// </summary>
        protected override ObservableCollection<OptionViewModelBase> Filter(ObservableCollection<OptionViewModelBase> options)
        {
            return options;
        }
        #endregion
    }
}
