/*
 * The electronic overload relay page of the plant configurator: it supplies a description key and
 * an icon, and passes every option from the main module chooser through unfiltered.
 */
using System.Collections.ObjectModel;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Configurator.ViewModels
{
    public class ElectronicOverloadRelayPageViewModel : SiriusConfiguratorFilterOptionViewModel
    {
        #region Constructors

        public ElectronicOverloadRelayPageViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition pageModel, ChooseMainModuleViewModel chooserMainModuleViewModel)
            : base(core, pageModel, chooserMainModuleViewModel)
        {
        }

        #endregion

        #region Public Properties

        public override string Description => "SiriusPlantConfigurator.Page.ElectronicOverloadRelayPage.Description";

        /// <summary>
        /// A WPF pack URI to an icon resource of the plant configurator assembly; the file must be
        /// built in as a resource.
        /// </summary>
        public override string IconPath => "pack://application:,,,/Talnedor.Product.SiriusPlantConfigurator;component/Configurator/Views/Icons/ElectronicOverloadRelay.png";

        #endregion

        #region Protected Methods

        /// <summary>
        /// The electronic overload relay has no hideable options, so all of the chooser's options
        /// are shown.
        /// </summary>
        protected override ObservableCollection<OptionViewModelBase> Filter(ObservableCollection<OptionViewModelBase> options)
        {
            // The same collection instance is returned, unlike the contactor page, which copies;
            // changes made through the result also reach the collection passed in.
            return options;
        }

        #endregion
    }
}
