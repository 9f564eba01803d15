/*
 * Gives the motor circuit breaker page a fixed description string, an icon and an option filter,
 * passing its constructor arguments straight to the shared filtering base. When the base builds
 * OriginalOptions, Filter drops three options by exact name and keeps the rest in order.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Configurator.ViewModels
{
    public class MotorCircuitBreakerPageViewModel : SiriusConfiguratorFilterOptionViewModel
    {
        #region Constructors

        /// <summary>
        /// Adds nothing of its own, so the page starts in whatever state the base constructor sets
        /// up.
        /// </summary>
        public MotorCircuitBreakerPageViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition pageModel, ChooseMainModuleViewModel chooserMainModuleViewModel)
            : base(core, pageModel, chooserMainModuleViewModel)
        {
        }

        #endregion

        #region Public Properties

        public override string Description => "SiriusPlantConfigurator.Page.MotorCircuitBreakerPage.Description";

        /// <summary>
        /// A WPF pack URI, resolved against the named assembly's embedded resources.
        /// </summary>
        public override string IconPath => "pack://application:,,,/Talnedor.Product.SiriusPlantConfigurator;component/Configurator/Views/Icons/MotorCircuitBreaker.png";

        #endregion

        #region Protected Methods

        /// <summary>
        /// Returns a new collection, so removing options here leaves the chooser's Options
        /// collection untouched. Names are compared exactly and with case, so "standard" would
        /// stay; for options named Standard, Rating and NumberSwitchers, only Rating remains.
        /// </summary>
        protected override ObservableCollection<OptionViewModelBase> Filter(ObservableCollection<OptionViewModelBase> options)
        {
            return new ObservableCollection<OptionViewModelBase>(options.Where(p => p.Name != "Standard" && p.Name != "Ausloeseklasse" && p.Name != "NumberSwitchers"));
        }

        #endregion
    }
}
