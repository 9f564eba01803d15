/*
 * The contactor page of the plant configurator: it supplies a description key and an icon, and
 * hides the norm and number-of-poles options from the options offered by the main module chooser.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Configurator.ViewModels
{
    public class ContactorPageViewModel : SiriusConfiguratorFilterOptionViewModel
    {
        #region Constructors

        public ContactorPageViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition pageModel, ChooseMainModuleViewModel chooserMainModuleViewModel)
            : base(core, pageModel, chooserMainModuleViewModel)
        {
        }

        #endregion

        #region Public Properties

        public override string Description => "SiriusPlantConfigurator.Page.ContactorPage.Description";

        /// <summary>
        /// A WPF pack URI pointing to an icon resource of the
        /// Talnedor.Product.SiriusPlantConfigurator assembly; it resolves only if that file is
        /// built into the assembly as a resource.
        /// </summary>
        public override string IconPath => "pack://application:,,,/Talnedor.Product.SiriusPlantConfigurator;component/Configurator/Views/Icons/Contactor.png";

        #endregion

        #region Protected Methods

        /// <summary>
        /// Drops the contactor's hideable options, the norm and the number of poles; the global
        /// settings decide them.
        /// </summary>
        protected override ObservableCollection<OptionViewModelBase> Filter(ObservableCollection<OptionViewModelBase> options)
        {
            // Options are matched by exact name; a new collection is returned, so the collection
            // passed in is not changed.
            return new ObservableCollection<OptionViewModelBase>(options.Where(p => p.Name != Constants.Hideables.Contactor.Norm && p.Name != Constants.Hideables.Contactor.AmountOfPoles));
        }

        #endregion
    }
}
