/*
 * Base for pages that show a filtered view of a chooser's options. Subclasses supply Filter, and
 * OriginalOptions feeds ChooserViewModel.Options through it each time it is read.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Configurator.ViewModels
{
    /// <summary>
    /// Subclasses must implement Filter and pass the same three constructor arguments through to
    /// the plant configurator base.
    /// </summary>
    public abstract class SiriusConfiguratorFilterOptionViewModel : SiriusPlantConfiguratorBasePageViewModel
    {

        #region Protected Methods
        /// <summary>
        /// Gets the chooser's full option collection and returns what the page should expose. It
        /// may return the same instance or a new one.
        /// </summary>
        protected abstract ObservableCollection<OptionViewModelBase> Filter(ObservableCollection<OptionViewModelBase> options);
        #endregion

        #region Constructors
        protected SiriusConfiguratorFilterOptionViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition pageModel, ChooseMainModuleViewModel chooserMainModuleViewModel) 
            : base(core, pageModel, chooserMainModuleViewModel)
        {
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Fixed to false for every page derived from this class; subclasses here do not override
        /// it.
        /// </summary>
        public override bool DisableIfInvisible => false;

        /// <summary>
        /// Recomputed on every read: the chooser's options pass through Filter each time.
        /// </summary>
        public IEnumerable<OptionViewModelBase> OriginalOptions => Filter(ChooserViewModel.Options);

        #endregion
 
    }
}
